/*
 * Converts a door mode from the host's numbering into the server's DoorModeType in two steps, each
 * throwing ArgumentOutOfRangeException on a value it can't map, and writes warnings to standard
 * error.
 */
using System;
using Z9.Spcore.Proto;

namespace Z9Connection
{
    /// <summary>
    /// Door modes in the host's numbering.
    /// </summary>
    public enum DoorMode
    {
        Locked = 0,
        CardOnly = 1,
        PinOrCard = 2,
        PinAndCard = 3,
        Unlocked = 4,
        FacilityCodeOnly = 5,
        CypherLock = 6,
        Automatic = 7
    }

    public static class Utilities
    {
        public static void LogWarning(string message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        public static DoorMode ConvertOnGuardDoorMode(char door_mode)
        {
            // char is unsigned, so only values above 7 need rejecting; for example, 8 throws here.
            if (door_mode > (char)DoorMode.Automatic) throw new ArgumentOutOfRangeException(nameof(door_mode));
            return (DoorMode)door_mode;
        }

        /// <summary>
        /// Automatic has no server door mode and throws.
        /// </summary>
        public static DoorModeType ConvertDoorModeToType(DoorMode door_mode)
        {
            switch (door_mode)
            {
                case DoorMode.Locked: return DoorModeType.Locked;
                case DoorMode.CardOnly: return DoorModeType.CardOnly;
                case DoorMode.PinOrCard: return DoorModeType.CardOrPin;
                case DoorMode.PinAndCard: return DoorModeType.CardAndPin;
                case DoorMode.Unlocked: return DoorModeType.Unlocked;
                case DoorMode.FacilityCodeOnly: return DoorModeType.FacilityCodeOnly;
                // CypherLock, host value 6, becomes the server's PinOnly.
                case DoorMode.CypherLock: return DoorModeType.PinOnly;
                // Automatic (7) passes ConvertOnGuardDoorMode but lands here and throws.
                default: throw new ArgumentOutOfRangeException(nameof(door_mode));
            }
        }
    }
}
