using System.Runtime.InteropServices;

// The host's native side fills these records; only the fields that the translators read are named.

public struct DATE_TIME
{
    public short year;
    public short month;
    public short day;
    public short hour;
    public short min;
    public short second;
}

[StructLayout(LayoutKind.Explicit)]
unsafe public struct _BADGE3
{
    [FieldOffset(0)] public long CardNumber;
    [FieldOffset(8)] public int Unid;
    [FieldOffset(12)] public int FacilityCode;
    /// <summary>
    /// ASCII characters.
    /// </summary>
    [FieldOffset(16)] public fixed byte PassCode[16];
    [FieldOffset(32)] public DATE_TIME ValidFrom;
    [FieldOffset(44)] public DATE_TIME ValidTo;
    [FieldOffset(56)] public byte IsBlackList;
    /// <summary>
    /// The door mode policy, 255 for none.
    /// </summary>
    [FieldOffset(57)] public byte DmPolicyOverride;
    /// <summary>
    /// 1 when the badge overrides the door mode.
    /// </summary>
    [FieldOffset(58)] public byte DoorModeOverride;
    [FieldOffset(104)] public fixed int AccessLevels[128];
}

public struct CARD_FIELD
{
    public int StartBit;
    public int Length;
    public uint Mask;
}

public struct CARD_FIELDS
{
    public CARD_FIELD FacilityCode;
    public CARD_FIELD CardNumber;
    public CARD_FIELD IssueCode;
}

public struct CARD_FORMAT_CFG2
{
    public int Unid;
    public int NumberOfBits;
    public int ParityType;
    public int ParityOffset;
    public int OddParityOffset;
    public int Flags;
    public CARD_FIELDS Data;
}

unsafe public struct _READER_TZLIST
{
    public int DefRdrUnid;
    public int TzCount;
    public fixed int TzUnids[125];
    public fixed byte DoorModes[125];
}

public struct _READERDEF3
{
    public int Unid;
    public int ReaderNumber;
    public byte DoorMode;
}

/// <summary>
/// ReaderUnids and TzUnids are parallel: entry i pairs a reader with a timezone.
/// </summary>
unsafe public struct ACCESS_LEVEL2
{
    public int Unid;
    public int ReaderCount;
    public fixed int ReaderUnids[64];
    public fixed int TzUnids[64];
}
