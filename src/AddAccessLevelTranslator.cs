/*
 * Builds an add-or-modify access level action from an access level record held in unmanaged
 * memory. The constructor keeps only the pointer, so the record is read when GetAction runs and
 * must still be valid then.
 */
using Z9OnGuardWrapperManaged.Translators;
using Z9Connection.DataAccess;
using Z9Connection.Model;

class AddAccessLevelTranslator : ITranslator
{
    unsafe public AddAccessLevelTranslator(int panel_id, ACCESS_LEVEL2* access_level)
    {
        access_level_ = access_level;
        panel_id_ = panel_id;
    }

    unsafe public ISpCoreRecordAction GetAction()
    {
        // Both arrays are sized by ReaderCount, and TzUnids is read at the same indexes as
        // ReaderUnids, so entry i of each describes the same reader.
        int[] reader_unids = new int[access_level_->ReaderCount];
        int[] timezone_unids = new int[access_level_->ReaderCount];
        for (int i = 0; i < access_level_->ReaderCount; i++)
        {
            reader_unids[i] = access_level_->ReaderUnids[i];
            timezone_unids[i] = access_level_->TzUnids[i];
        }
        return new AddModifyAccessLevelAction(panel_id_, access_level_->Unid, reader_unids, timezone_unids);
    }

    unsafe private ACCESS_LEVEL2* access_level_;
    private int panel_id_;
}
