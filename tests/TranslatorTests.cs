/*
 * Checks each translator through Translation.TranslateAndPerformAction against a fresh engine, so
 * the engine's Performed list shows exactly what one translation sent. Records are built on the
 * stack and passed by address, as the native side would pass them. Perform expects success and one
 * action of the given type. AssertRefused expects false and no action, covering bad dates, door
 * modes and a null handle. Describe flattens card-format elements into strings so layouts compare
 * as arrays.
 */
using System;
using System.Linq;
using Xunit;
using Z9.Spcore.Proto;
using Z9Connection.DataAccess;
using Z9OnGuardWrapperManaged.Metadata;
using Z9OnGuardWrapperManaged.Translators;

unsafe public class TranslatorTests
{
    private static T Perform<T>(ITranslator translator)
    {
        // A new handle per call gives a new engine, so Assert.Single sees only this translator's
        // action.
        t_z9_creator* handle = Translation.z9_creator_instance_.Create();
        Assert.True(Translation.TranslateAndPerformAction(translator, handle));
        return Assert.IsType<T>(Assert.Single(Translation.z9_creator_instance_.Engine(handle).Performed));
    }

    private static void AssertRefused(ITranslator translator)
    {
        t_z9_creator* handle = Translation.z9_creator_instance_.Create();
        Assert.False(Translation.TranslateAndPerformAction(translator, handle));
        Assert.Empty(Translation.z9_creator_instance_.Engine(handle).Performed);
    }

    private static _BADGE3 NewBadge(string pass_code)
    {
        var badge = new _BADGE3 { CardNumber = 123456789012, Unid = 7, FacilityCode = 42, IsBlackList = 1, DmPolicyOverride = 3, DoorModeOverride = 1 };
        badge.ValidFrom = new DATE_TIME { year = 2026, month = 1, day = 2, hour = 3, min = 4, second = 5 };
        badge.ValidTo = new DATE_TIME { year = 2027, month = 12, day = 31, hour = 23, min = 59, second = 58 };
        for (int i = 0; i < pass_code.Length; i++) badge.PassCode[i] = (byte)pass_code[i];
        badge.AccessLevels[0] = 5;
        badge.AccessLevels[1] = 9;
        return badge;
    }

    /// <summary>
    /// Renders an element as Num@Start+Len, followed either by the field name with any Add or
    /// Multiply bytes in base64, or by the parity kind, the covered bits and the mask.
    /// </summary>
    private static string Describe(BinaryElement element)
    {
        string head = element.Num + "@" + element.Start + "+" + element.Len + " ";
        if (element.Type == BinaryElementType.ExtField)
        {
            var field = element.ExtFieldBinaryElement;
            return head + field.Field + (field.Add != null ? " add " + field.Add.Bytes.ToBase64() : "")
                + (field.Multiply != null ? " multiply " + field.Multiply.Bytes.ToBase64() : "");
        }
        var parity = element.ExtParityBinaryElement;
        return head + (parity.Odd ? "odd " : "even ") + parity.SrcStart + "+" + parity.SrcLen + " " + parity.Mask;
    }

    private static CARD_FORMAT_CFG2 NewCardFormat(int parity_type, int parity_offset, int odd_parity_offset)
    {
        var card_format = new CARD_FORMAT_CFG2 { Unid = 11, NumberOfBits = 26, ParityType = parity_type, ParityOffset = parity_offset, OddParityOffset = odd_parity_offset, Flags = 1 };
        card_format.Data.FacilityCode = new CARD_FIELD { StartBit = 1, Length = 8, Mask = 0xFF };
        card_format.Data.CardNumber = new CARD_FIELD { StartBit = 9, Length = 16, Mask = 0xFFFF };
        return card_format;
    }

    private static string[] Elements(CARD_FORMAT_CFG2 card_format)
    {
        return Perform<SetCardFormatAction>(new SetCardFormatTranslator(&card_format)).Format.Elements.Select(Describe).ToArray();
    }

    [Fact]
    public void AddBadge()
    {
        var record = NewBadge("1234");
        var badge = Perform<AddModifyCredentialAction>(new AddBadgeTranslator(&record, 1)).Badge;
        Assert.Equal(7, badge.Unid);
        Assert.Equal(123456789012, badge.CardNumber);
        Assert.Equal(42, badge.FacilityCode);
        Assert.Equal(new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc), badge.ValidFrom);
        Assert.Equal(new DateTime(2027, 12, 31, 23, 59, 58, DateTimeKind.Utc), badge.ValidTo);
        Assert.Equal("1234", badge.Pin);
        Assert.True(badge.IsBlackList);
        Assert.True(badge.DoorModeOverride);
        Assert.Equal(3, badge.DmPolicyOverride);
        Assert.Equal(new[] { 5, 9 }, badge.AccessLevels);
    }

    [Fact]
    public void DeleteBadge()
    {
        Assert.Equal(987654321, Perform<DeleteCredentialAction>(new DeleteBadgeTranslator(987654321)).CardNumber);
    }

    [Fact]
    public void SetCardFormat()
    {
        var card_format = NewCardFormat(0, 13, 13);
        var action = Perform<SetCardFormatAction>(new SetCardFormatTranslator(&card_format));
        Assert.Equal(11, action.Unid);
        Assert.Equal(26, action.Format.MinBits);
        Assert.Equal(26, action.Format.MaxBits);
        // Flags 1 sets neither ReverseBytes nor SupportReverseRead; Flags 2, in a later test, sets
        // SupportReverseRead.
        Assert.False(action.Format.ReverseBytes);
        Assert.False(action.Format.SupportReverseRead);
        // With offsets 13 and 13 on 26 bits, the expected layout puts an even parity bit at 0 over
        // bits 1 to 12 and an odd parity bit at 25 over bits 13 to 24, after the two data fields.
        Assert.Equal(new[] { "0@1+8 FacilityCode add AP8=", "1@9+16 CardNumber add AP//", "2@0+1 even 1+12 ", "3@25+1 odd 13+12 " },
            action.Format.Elements.Select(Describe));
    }

    [Fact]
    public void SetReader()
    {
        var reader = new _READERDEF3 { Unid = 21, ReaderNumber = 2, DoorMode = 2 };
        var action = Perform<SetReaderAction>(new SetReaderTranslator(&reader, 3));
        Assert.Equal(3, action.ControllerUnid);
        Assert.Equal(21, action.Unid);
        Assert.Equal(2, action.ReaderNumber);
        // Host door mode 2, PinOrCard, maps to the server's CardOrPin.
        Assert.Equal(DoorModeType.CardOrPin, action.DoorMode);
    }

    [Fact]
    public void AddAccessLevel()
    {
        var access_level = new ACCESS_LEVEL2 { Unid = 31, ReaderCount = 2 };
        // A third pair is filled past ReaderCount 2, so the test proves that only ReaderCount
        // entries are read.
        for (int i = 0; i < 3; i++)
        {
            access_level.ReaderUnids[i] = 40 + i;
            access_level.TzUnids[i] = 50 + i;
        }
        var action = Perform<AddModifyAccessLevelAction>(new AddAccessLevelTranslator(4, &access_level));
        Assert.Equal(4, action.PanelId);
        Assert.Equal(31, action.Unid);
        Assert.Equal(new[] { 40, 41 }, action.ReaderUnids);
        Assert.Equal(new[] { 50, 51 }, action.TimezoneUnids);
    }

    [Fact]
    public void UpdateReaderTimezoneList()
    {
        var list = new _READER_TZLIST { DefRdrUnid = 21, TzCount = 2 };
        list.TzUnids[0] = 60;
        list.TzUnids[1] = 61;
        // DoorModes[0] stays 0, so the first policy is Locked; 6 is CypherLock, which maps to
        // PinOnly. The third entry lies past TzCount and must be dropped.
        list.DoorModes[1] = 6;
        list.TzUnids[2] = 62;
        var action = Perform<UpdateScheduledDoorModeAction>(new UpdateReaderTimezoneListTranslator(4, &list));
        Assert.Equal(4, action.PanelId);
        Assert.Equal(21, action.ReaderUnid);
        Assert.Equal(new[] { "60 Locked", "61 PinOnly" }, action.Policies.Select(p => p.SchedUnid + " " + p.DoorModeType));
    }

    [Fact]
    public void NullHandleAndInvalidDateAreRefused()
    {
        var badge = NewBadge("1234");
        // A null handle gives false instead of an exception.
        Assert.False(Translation.TranslateAndPerformAction(new AddBadgeTranslator(&badge, 1), null));
        // Month 0 makes ValidTo an invalid date, so the badge is refused.
        badge.ValidTo.month = 0;
        AssertRefused(new AddBadgeTranslator(&badge, 1));
    }

    [Theory]
    [InlineData(1, "123")]
    [InlineData(2, "12345")]
    [InlineData(3, "12345678")]
    [InlineData(0, "")]
    public void PinTypeSetsDigitsReadAndSkipsNonDigits(short pin_type, string pin)
    {
        // The 'a' is skipped and doesn't count, so pin_type 1 reads 1, 2 and 3 and gives "123".
        var badge = NewBadge("12a345678901");
        Assert.Equal(pin, Perform<AddModifyCredentialAction>(new AddBadgeTranslator(&badge, pin_type)).Badge.Pin);
    }

    [Fact]
    public void AccessLevelsEndAtFirstZeroAnd255MeansNoOverride()
    {
        var record = NewBadge("");
        // A zero at index 1 ends the list, so level 9 at index 2 is lost.
        record.AccessLevels[1] = 0;
        record.AccessLevels[2] = 9;
        // 255 becomes a null DmPolicyOverride, not the number 255.
        record.DmPolicyOverride = 255;
        var badge = Perform<AddModifyCredentialAction>(new AddBadgeTranslator(&record, 0)).Badge;
        Assert.Equal(new[] { 5 }, badge.AccessLevels);
        Assert.Null(badge.DmPolicyOverride);
    }

    [Fact]
    public void CardFormatParityTypes()
    {
        // ParityType 4 and 7 expect the two data fields followed by three parity bits whose
        // positions, spans and masks differ by type. Zero offsets don't suppress these bits, as
        // they do for type 0.
        Assert.Equal(new[] { "0@1+8 FacilityCode add AP8=", "1@9+16 CardNumber add AP//",
            "2@1+1 even 2+32 11011011011011011011011011011011",
            "3@34+1 odd 1+33 110110110110110110110110110110110", "4@0+1 odd 1+34 " }, Elements(NewCardFormat(4, 0, 0)));
        Assert.Equal(new[] { "0@1+8 FacilityCode add AP8=", "1@9+16 CardNumber add AP//",
            "2@1+1 even 3+44 11011011011011011011011011011011011011011011",
            "3@47+1 odd 2+44 11011011011011011011011011011011011011011011", "4@0+1 odd 1+47 " }, Elements(NewCardFormat(7, 0, 0)));
        // ParityType 6 expects both fields as CardNumber, with the one at bit 1 carrying a
        // Multiply value instead of an Add, and the same parity bits as type 0.
        Assert.Equal(new[] { "0@9+16 CardNumber", "1@1+8 CardNumber multiply AP//", "2@0+1 even 1+12 ", "3@25+1 odd 13+12 " },
            Elements(NewCardFormat(6, 13, 13)));
    }

    [Fact]
    public void CardFormatWithoutOffsetsHasNoParityAndKeepsIssueCode()
    {
        var card_format = NewCardFormat(0, 0, 0);
        // A nonzero IssueCode field adds a third element; in the other tests it is left zero and
        // no IssueCode element appears.
        card_format.Data.IssueCode = new CARD_FIELD { StartBit = 25, Length = 1 };
        card_format.Flags = 2;
        var format = Perform<SetCardFormatAction>(new SetCardFormatTranslator(&card_format)).Format;
        Assert.Equal(new[] { "0@1+8 FacilityCode add AP8=", "1@9+16 CardNumber add AP//", "2@25+1 IssueCode" }, format.Elements.Select(Describe));
        Assert.True(format.SupportReverseRead);
    }

    [Theory]
    [InlineData(7)]
    [InlineData(8)]
    public void DoorModeWithoutServerModeIsRefused(byte door_mode)
    {
        // 7 is Automatic, which has no server mode, and 8 is past the host range; both must end in
        // false with nothing performed.
        var reader = new _READERDEF3 { Unid = 21, ReaderNumber = 2, DoorMode = door_mode };
        AssertRefused(new SetReaderTranslator(&reader, 3));
    }
}
