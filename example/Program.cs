/*
 * Drives the wrapper the way the host's native side would. It creates one handle, fills one record
 * of each kind on the stack, and passes the record's address with that handle to the matching
 * call, printing the bool each call returns. The unids tie the records together: reader 3 is
 * defined, then used by access level 10 with timezone 20, and the badge lists access level 10.
 */
using System;
using Z9OnGuardWrapperManaged;

/// <summary>
/// Does the host's native side's part: one record of each kind, each passed to its call.
/// </summary>
unsafe class Program
{
    static void Main()
    {
        void* z9_translator = Z9OnGuardWrapper.Create();

        var badge = new _BADGE3 { CardNumber = 1001, Unid = 1, FacilityCode = 42, DmPolicyOverride = 255 };
        badge.ValidFrom = new DATE_TIME { year = 2026, month = 1, day = 1 };
        badge.ValidTo = new DATE_TIME { year = 2027, month = 1, day = 1 };
        // Fills PassCode with the ASCII characters '1' to '4'; with pin_type 1 the translator
        // reads only the first three digits, as the tests show.
        for (int i = 0; i < 4; i++) badge.PassCode[i] = (byte)('1' + i);
        badge.AccessLevels[0] = 10;
        badge.AccessLevels[1] = 11;
        // The records are locals, so their addresses stay fixed without pinning.
        Console.WriteLine("AddBadge: " + Z9OnGuardWrapper.AddBadge(z9_translator, &badge, 1));
        Console.WriteLine("DeleteBadge: " + Z9OnGuardWrapper.DeleteBadge(z9_translator, badge.CardNumber));

        var card_format = new CARD_FORMAT_CFG2 { Unid = 2, NumberOfBits = 26, ParityOffset = 13, OddParityOffset = 13 };
        card_format.Data.FacilityCode = new CARD_FIELD { StartBit = 1, Length = 8, Mask = 0xFF };
        card_format.Data.CardNumber = new CARD_FIELD { StartBit = 9, Length = 16, Mask = 0xFFFF };
        Console.WriteLine("SetCardFormat: " + Z9OnGuardWrapper.SetCardFormat(z9_translator, &card_format));

        var reader = new _READERDEF3 { Unid = 3, ReaderNumber = 1, DoorMode = 1 };
        Console.WriteLine("SetReaderDefinition: " + Z9OnGuardWrapper.SetReaderDefinition(z9_translator, &reader, 100));

        var access_level = new ACCESS_LEVEL2 { Unid = 10, ReaderCount = 1 };
        access_level.ReaderUnids[0] = 3;
        access_level.TzUnids[0] = 20;
        Console.WriteLine("AddAccessLevel: " + Z9OnGuardWrapper.AddAccessLevel(z9_translator, 100, &access_level));

        var reader_timezone_list = new _READER_TZLIST { DefRdrUnid = 3, TzCount = 1 };
        reader_timezone_list.TzUnids[0] = 20;
        reader_timezone_list.DoorModes[0] = 4;
        Console.WriteLine("SetReaderTimezoneList: " + Z9OnGuardWrapper.SetReaderTimezoneList(z9_translator, 100, &reader_timezone_list));
    }
}
