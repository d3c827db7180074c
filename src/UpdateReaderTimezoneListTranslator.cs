/*
 * Builds a scheduled door mode update for one reader on a panel. Each entry of the unmanaged
 * timezone list becomes a policy pairing a schedule unid with a converted door mode.
 */
using System.Collections.Generic;
using Z9OnGuardWrapperManaged.Translators;
using Z9Connection;
using Z9Connection.DataAccess;
using Z9.Spcore.Proto;

class UpdateReaderTimezoneListTranslator : ITranslator
{
    unsafe public UpdateReaderTimezoneListTranslator(int panel_id, _READER_TZLIST* reader_timezone_list)
    {
        reader_timezone_list_ = reader_timezone_list;
        panel_id_ = panel_id;
    }

    unsafe public ISpCoreRecordAction GetAction()
    {
        List<ScheduledDoorModePolicy> policies = new List<ScheduledDoorModePolicy>();
        // TzCount bounds the reads of both TzUnids and DoorModes, so entry i of each belongs to
        // the same policy. A count of zero gives an empty policy array.
        for (var i = 0; i < reader_timezone_list_->TzCount; i++)
        {
            ScheduledDoorModePolicy policy = new ScheduledDoorModePolicy();
            policy.SchedUnid = reader_timezone_list_->TzUnids[i];
            policy.DoorModeType = Utilities.ConvertDoorModeToType(Utilities.ConvertOnGuardDoorMode((char)reader_timezone_list_->DoorModes[i]));
            policies.Add(policy);
        }
        return new UpdateScheduledDoorModeAction(panel_id_, reader_timezone_list_->DefRdrUnid, policies.ToArray());
    }

    unsafe private _READER_TZLIST* reader_timezone_list_;
    private int panel_id_;
}
