/*
 * Gives the host's native side its entry points. Each record call wraps the raw record pointer and
 * any ids in a translator, passes it with the handle to Translation.TranslateAndPerformAction, and
 * returns that bool. Create makes the handle from the shared Translation.z9_creator_instance_, and
 * the host passes it back on every call; it is a t_z9_creator holding the GC handle of its
 * SpCoreEngine.
 */
using System;

namespace Z9OnGuardWrapperManaged
{
    /// <summary>
    /// The calls that the host's native side makes. Each record call takes the handle from Create.
    /// </summary>
    unsafe public static class Z9OnGuardWrapper
    {
        static Z9OnGuardWrapper()
        {
            // The static constructor runs before any of these calls, so assemblies the runtime
            // can't find are already routed to EventReceiver.
            AppDomain.CurrentDomain.AssemblyResolve += EventReceiver.ResolveEventHandler;
        }

        public static void* Create()
        {
            return Translation.z9_creator_instance_.Create();
        }

        public static bool AddBadge(void* z9_translator, _BADGE3* badge, short pin_type)
        {
            // pin_type chooses how many digits of PassCode become the PIN; the tests expect 1, 2
            // and 3 to read 3, 5 and 8 digits, and 0 to read none.
            return Translation.TranslateAndPerformAction(new AddBadgeTranslator(badge, pin_type), z9_translator);
        }

        public static bool DeleteBadge(void* z9_translator, long card_number)
        {
            return Translation.TranslateAndPerformAction(new DeleteBadgeTranslator(card_number), z9_translator);
        }

        public static bool SetCardFormat(void* z9_translator, CARD_FORMAT_CFG2* card_format)
        {
            return Translation.TranslateAndPerformAction(new SetCardFormatTranslator(card_format), z9_translator);
        }

        public static bool SetReaderDefinition(void* z9_translator, _READERDEF3* reader_definition, int controller_unid)
        {
            return Translation.TranslateAndPerformAction(new SetReaderTranslator(reader_definition, controller_unid), z9_translator);
        }

        public static bool AddAccessLevel(void* z9_translator, int panel_id, ACCESS_LEVEL2* access_level)
        {
            return Translation.TranslateAndPerformAction(new AddAccessLevelTranslator(panel_id, access_level), z9_translator);
        }

        public static bool SetReaderTimezoneList(void* z9_translator, int panel_id, _READER_TZLIST* reader_timezone_list)
        {
            return Translation.TranslateAndPerformAction(new UpdateReaderTimezoneListTranslator(panel_id, reader_timezone_list), z9_translator);
        }
    }
}
