// Stand-in for the connection library to the access-control server: the record actions the
// translators build, the badge model, and an engine that records and prints each action instead
// of sending it to the server.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Google.Protobuf;
using Z9.Spcore.Proto;
using Z9Connection.DataAccess;
using Z9Connection.Model;

namespace Z9Connection.DataAccess
{
    public interface ISpCoreRecordAction
    {
    }

    public class AddModifyCredentialAction : ISpCoreRecordAction
    {
        public AddModifyCredentialAction(Badge badge)
        {
            Badge = badge;
        }

        public Badge Badge { get; }
    }

    public class DeleteCredentialAction : ISpCoreRecordAction
    {
        public DeleteCredentialAction(long card_number)
        {
            CardNumber = card_number;
        }

        public long CardNumber { get; }
    }

    public class SetCardFormatAction : ISpCoreRecordAction
    {
        public SetCardFormatAction(int unid, BinaryFormat format)
        {
            Unid = unid;
            Format = format;
        }

        public int Unid { get; }
        public BinaryFormat Format { get; }
    }

    public class UpdateScheduledDoorModeAction : ISpCoreRecordAction
    {
        public UpdateScheduledDoorModeAction(int panel_id, int reader_unid, ScheduledDoorModePolicy[] policies)
        {
            PanelId = panel_id;
            ReaderUnid = reader_unid;
            Policies = policies;
        }

        public int PanelId { get; }
        public int ReaderUnid { get; }
        public ScheduledDoorModePolicy[] Policies { get; }
    }

    public class AddModifyAccessLevelAction : ISpCoreRecordAction
    {
        public AddModifyAccessLevelAction(int panel_id, int unid, int[] reader_unids, int[] timezone_unids)
        {
            PanelId = panel_id;
            Unid = unid;
            ReaderUnids = reader_unids;
            TimezoneUnids = timezone_unids;
        }

        public int PanelId { get; }
        public int Unid { get; }
        public int[] ReaderUnids { get; }
        public int[] TimezoneUnids { get; }
    }

    public class SetReaderAction : ISpCoreRecordAction
    {
        public SetReaderAction(int controller_unid, int unid, int reader_number, DoorModeType door_mode)
        {
            ControllerUnid = controller_unid;
            Unid = unid;
            ReaderNumber = reader_number;
            DoorMode = door_mode;
        }

        public int ControllerUnid { get; }
        public int Unid { get; }
        public int ReaderNumber { get; }
        public DoorModeType DoorMode { get; }
    }
}

namespace Z9Connection.Model
{
    public class Badge
    {
        public Badge(int unid, long card_number, int facility_code, DateTime valid_from, DateTime valid_to, string pin,
            bool is_black_list, bool door_mode_override, int? dm_policy_override, int[] access_levels)
        {
            Unid = unid;
            CardNumber = card_number;
            FacilityCode = facility_code;
            ValidFrom = valid_from;
            ValidTo = valid_to;
            Pin = pin;
            IsBlackList = is_black_list;
            DoorModeOverride = door_mode_override;
            DmPolicyOverride = dm_policy_override;
            AccessLevels = access_levels;
        }

        public int Unid { get; }
        public long CardNumber { get; }
        public int FacilityCode { get; }
        public DateTime ValidFrom { get; }
        public DateTime ValidTo { get; }
        public string Pin { get; }
        public bool IsBlackList { get; }
        public bool DoorModeOverride { get; }
        public int? DmPolicyOverride { get; }
        public int[] AccessLevels { get; }
    }
}

namespace Z9Connection
{
    /// <summary>
    /// Plain stand-in for the connection to the access-control server: it keeps and prints each
    /// action and reports success.
    /// </summary>
    public class SpCoreEngine
    {
        public List<ISpCoreRecordAction> Performed { get; } = new List<ISpCoreRecordAction>();

        public bool PerformAction(ISpCoreRecordAction action)
        {
            Performed.Add(action);
            Console.WriteLine("spCore <- " + Render(action));
            return true;
        }

        private static string Render(object value)
        {
            if (value == null) return "null";
            if (value is IConvertible || value is IMessage) return value.ToString();
            if (value is IEnumerable items) return "[" + string.Join(", ", items.Cast<object>().Select(Render)) + "]";
            return value.GetType().Name + " { " + string.Join(", ",
                value.GetType().GetProperties().Select(p => p.Name + " = " + Render(p.GetValue(value)))) + " }";
        }
    }
}
