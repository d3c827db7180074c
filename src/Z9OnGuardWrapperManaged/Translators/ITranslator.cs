/*
 * Contract shared by every translator: GetAction builds the action that Translation later
 * performs.
 */
using Z9Connection.DataAccess;

namespace Z9OnGuardWrapperManaged.Translators
{
    public interface ITranslator
    {
        ISpCoreRecordAction GetAction();
    }
}
