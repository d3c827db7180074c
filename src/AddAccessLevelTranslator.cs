using Z9OnGuardWrapperManaged.Translators;
using Z9Connection.DataAccess;
using Z9Connection.Model;

/// <summary>
/// Holds a native access level pointer, which must stay valid while this translator is in use.
/// </summary>
class AddAccessLevelTranslator : ITranslator
{
    unsafe public AddAccessLevelTranslator(int panel_id, ACCESS_LEVEL2* access_level)
    {
        access_level_ = access_level;
        panel_id_ = panel_id;
    }
    unsafe private ACCESS_LEVEL2* access_level_;
    private int panel_id_;
}
