/*
 * Runs any translator and hands the resulting action to the engine that the shared Z9Creator gives
 * for the native handle.
 */
using System;
using Z9Connection;
using Z9Connection.DataAccess;
using Z9OnGuardWrapperManaged.Metadata;
using Z9OnGuardWrapperManaged.Translators;

class Translation
{
    unsafe public static bool TranslateAndPerformAction(ITranslator translator, void* z9_translator)
    {
        // A null native handle returns false without calling the translator.
        if (z9_translator != null)
        {
            ISpCoreRecordAction action = null;
            // Any exception while building the action is logged as a warning and reported as
            // false, so the engine is never called with a null action.
            try { action = translator.GetAction(); }
            catch (Exception) { Utilities.LogWarning("Unable to create action."); return false; }

            return z9_creator_instance_.Engine((t_z9_creator*)z9_translator).PerformAction(action);
        }
        return false;
    }

    public static Z9Creator z9_creator_instance_ = new Z9Creator();
}
