/*
 * Converts an unmanaged card format record into a binary format and wraps it in a set-card-format
 * action. GetAction adds field elements first, then even parity, then odd parity. Every helper
 * numbers its elements through the shared ref counter, so the element numbers run in the order the
 * elements are added. Parity type 6 replaces the usual facility, card number and issue code fields
 * with a two-element card number layout. Types 4 and 7 use fixed parity bit positions, and all
 * other types take parity positions from offsets in the record.
 */
using System;
using Z9Connection.DataAccess;
using Z9.Spcore.Proto;
using Z9.Protobuf;
using Z9OnGuardWrapperManaged.Translators;


public class SetCardFormatTranslator : ITranslator
{
    unsafe public SetCardFormatTranslator(CARD_FORMAT_CFG2* card_format)
    {
        card_format_ = card_format;
    }

    unsafe public ISpCoreRecordAction GetAction()
    {
        var binary_format = new BinaryFormat();
        // Setting the minimum and maximum to the same value limits the format to exactly
        // NumberOfBits bits.
        binary_format.MinBits = card_format_->NumberOfBits;
        binary_format.MaxBits = card_format_->NumberOfBits;

        // Starts the element numbering at zero; each helper increments it once per element added.
        int current_element = 0;

        // With type 6 both field elements map to the card number, so no separate facility code or
        // issue code element is produced.
        if (card_format_->ParityType == 6)
        {
            this.TranslateSpecialCalculatedCardNumberField(binary_format, ref current_element);
        }
        else
        {
            this.TranslateFacilityCodeField(binary_format, ref current_element);
            this.TranslateCardNumberField(binary_format, ref current_element);
            this.TranslateIssueCodeField(binary_format, ref current_element);
        }

        //even parity comes in as either 47 bits (card number with facility code), or 
        //32 bits (card number without facility code), or it can be 92 bits (special)
        this.TranslateEvenParityField(binary_format, ref current_element);

        //then odd parity always comes in like this are:
        //34 bits (card number with facility code), or 
        //47 bits (card number without facility code), or it can be 92 (special) 
        this.TranslateOddParityField(binary_format, ref current_element);


        //OnGuard setup does not allow bytes to be reversed, so simply set to false
        //by default to support PACSDriver1 (SAMSys)
        binary_format.ReverseBytes = false;

        // Only bit value 2 of Flags is tested; other flag bits have no effect here.
        binary_format.SupportReverseRead = (card_format_->Flags & 2) != 0;

        return new SetCardFormatAction(card_format_->Unid, binary_format);
    }

    /// <summary>
    /// Adds a facility code element only when its length is nonzero. The record's Mask value is
    /// converted with ToBigIntegerData and set as the Add value.
    /// </summary>
    unsafe private void TranslateFacilityCodeField(BinaryFormat binaryFormat, ref int elementIndex)
    {
        if (card_format_->Data.FacilityCode.Length > 0)
        {
            var item = new BinaryElement();
            item.Type = BinaryElementType.ExtField;
            item.Num = elementIndex++;
            item.Start = card_format_->Data.FacilityCode.StartBit;
            item.Len = card_format_->Data.FacilityCode.Length;
            item.ExtFieldBinaryElement = new FieldBinaryElement()
            {
                Field = DataFormatField.FacilityCode,
                Add = SpCoreProtoUtil.ToBigIntegerData(card_format_->Data.FacilityCode.Mask)
            };

            binaryFormat.Elements.Add(item);
        }
    }

    /// <summary>
    /// Always adds a card number element, even if its length is zero, with the record's card number
    /// Mask as the Add value.
    /// </summary>
    unsafe private void TranslateCardNumberField(BinaryFormat binaryFormat, ref int elementIndex)
    {
        var item = new BinaryElement();
        item.Type = BinaryElementType.ExtField;
        item.Num = elementIndex++;
        item.Start = card_format_->Data.CardNumber.StartBit;
        item.Len = card_format_->Data.CardNumber.Length;
        item.ExtFieldBinaryElement = new FieldBinaryElement()
        {
            Field = DataFormatField.CardNumber,
            Add = SpCoreProtoUtil.ToBigIntegerData(card_format_->Data.CardNumber.Mask)
        };

        binaryFormat.Elements.Add(item);
    }

    /// <summary>
    /// Adds two card number elements. The first covers the card number bits as they are. The second
    /// covers the facility code bits and carries the card number Mask as a Multiply value rather
    /// than an Add.
    /// </summary>
    unsafe private void TranslateSpecialCalculatedCardNumberField(BinaryFormat binaryFormat, ref int elementIndex)
    {
        //special case we have 2 elments one card number is mapped to 92
        //and the other one is facility code mapped to 92 (using multiplication)
        {
            var item = new BinaryElement();
            item.Type = BinaryElementType.ExtField;
            item.Num = elementIndex++;
            item.Start = card_format_->Data.CardNumber.StartBit;
            item.Len = card_format_->Data.CardNumber.Length;
            item.ExtFieldBinaryElement = new FieldBinaryElement() { Field = DataFormatField.CardNumber };
            binaryFormat.Elements.Add(item);
        }
        {
            var item = new BinaryElement();
            item.Type = BinaryElementType.ExtField;
            item.Num = elementIndex++;
            item.Start = card_format_->Data.FacilityCode.StartBit;
            item.Len = card_format_->Data.FacilityCode.Length;
            item.ExtFieldBinaryElement = new FieldBinaryElement()
            {
                Field = DataFormatField.CardNumber,
                Multiply = SpCoreProtoUtil.ToBigIntegerData(card_format_->Data.CardNumber.Mask)
            };

            binaryFormat.Elements.Add(item);
        }
    }

    /// <summary>
    /// Adds an issue code element only when its length is nonzero; unlike the facility code and
    /// card number, it carries no Add value.
    /// </summary>
    unsafe private void TranslateIssueCodeField(BinaryFormat binaryFormat, ref int elementIndex)
    {
        if (card_format_->Data.IssueCode.Length > 0)
        {
            var item = new BinaryElement();
            item.Type = BinaryElementType.ExtField;
            item.Num = elementIndex++;
            item.Start = card_format_->Data.IssueCode.StartBit;
            item.Len = card_format_->Data.IssueCode.Length;
            item.ExtFieldBinaryElement = new FieldBinaryElement() { Field = DataFormatField.IssueCode };

            binaryFormat.Elements.Add(item);
        }
    }

    /// <summary>
    /// Adds at most one even parity element. Types 4 and 7 use a fixed bit position and a fixed
    /// mask. Every other type adds an element only when ParityOffset is positive.
    /// </summary>
    unsafe private void TranslateEvenParityField(BinaryFormat binaryFormat, ref int elementIndex)
    {
        switch (card_format_->ParityType)
        {
            // The parity bit is bit 1, and it covers bits 2 through 33, filtered by the given
            // mask.
            case 4:
                {
                    //H10301 ParityType == 4
                    var item = new BinaryElement();
                    item.Type = BinaryElementType.Parity;
                    item.Num = elementIndex++;
                    item.Start = 1;
                    item.Len = 1;
                    item.ExtParityBinaryElement = new ParityBinaryElement()
                    {
                        Odd = false,
                        SrcStart = 2,
                        SrcLen = 32,
                        Mask = "11011011011011011011011011011011"
                    };

                    binaryFormat.Elements.Add(item);
                }
                break;

            // The parity bit is bit 1, and it covers bits 3 through 46, filtered by the given
            // mask.
            case 7:
                {
                    //CORPORATE_1000 ParityType == 7
                    var item = new BinaryElement();
                    item.Type = BinaryElementType.Parity;
                    item.Num = elementIndex++;
                    item.Start = 1;
                    item.Len = 1;
                    item.ExtParityBinaryElement = new ParityBinaryElement()
                    {
                        Odd = false,
                        SrcStart = 3,
                        SrcLen = 44,
                        Mask = "11011011011011011011011011011011011011011011"
                    };

                    binaryFormat.Elements.Add(item);
                }
                break;

            case 6:
            default:
                {
                    // The parity bit is bit 0, and it covers bits 1 through ParityOffset - 1. For
                    // example, an offset of 13 gives SrcStart 1 and SrcLen 12, so bits 1 to 12 are
                    // covered.
                    if (card_format_->ParityOffset > 0)
                    {
                        var item = new BinaryElement();
                        item.Type = BinaryElementType.Parity;
                        item.Num = elementIndex++;
                        item.Start = 0;
                        item.Len = 1;
                        item.ExtParityBinaryElement = new ParityBinaryElement()
                        {
                            Odd = false,
                            SrcStart = 1,
                            SrcLen = (ushort)(card_format_->ParityOffset - 1)
                        };

                        binaryFormat.Elements.Add(item);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Adds one or two odd parity elements for types 4 and 7, and at most one for any other type.
    /// </summary>
    unsafe private void TranslateOddParityField(BinaryFormat binaryFormat, ref int elementIndex)
    {
        switch (card_format_->ParityType)
        {
            // The parity bit is bit 34, and it covers bits 1 through 33 through the mask.
            case 4:
                {
                    var item = new BinaryElement();
                    item.Type = BinaryElementType.Parity;
                    item.Num = elementIndex++;
                    item.Start = 34;
                    item.Len = 1;
                    item.ExtParityBinaryElement = new ParityBinaryElement()
                    {
                        Odd = true,
                        SrcStart = 1,
                        SrcLen = 33,
                        Mask = "110110110110110110110110110110110"
                    };

                    binaryFormat.Elements.Add(item);

                    // This second odd bit, at position 0, covers bits 1 to 34. That span includes
                    // bit 1 and bit 34, the two parity bits added before it.
                    var item2 = new BinaryElement();
                    item2.Type = BinaryElementType.Parity;
                    item2.Num = elementIndex++;
                    item2.Start = 0;
                    item2.Len = 1;
                    item2.ExtParityBinaryElement = new ParityBinaryElement()
                    {
                        Odd = true,
                        SrcStart = 1,
                        SrcLen = 34
                    };

                    binaryFormat.Elements.Add(item2);
                }
                break;

            // The parity bit is bit 47, and it covers bits 2 through 45 through the mask.
            case 7:
                {
                    var item = new BinaryElement();
                    item.Type = BinaryElementType.Parity;
                    item.Num = elementIndex++;
                    item.Start = 47;
                    item.Len = 1;
                    item.ExtParityBinaryElement = new ParityBinaryElement()
                    {
                        Odd = true,
                        SrcStart = 2,
                        SrcLen = 44,
                        Mask = "11011011011011011011011011011011011011011011"
                    };

                    binaryFormat.Elements.Add(item);

                    // This element covers bits 1 to 47, which includes both the even parity bit at
                    // 1 and the odd parity bit at 47 added earlier.
                    var item2 = new BinaryElement();
                    item2.Type = BinaryElementType.Parity;
                    item2.Num = elementIndex++;
                    item2.Start = 0;
                    item2.Len = 1;
                    item2.ExtParityBinaryElement = new ParityBinaryElement()
                    {
                        Odd = true,
                        SrcStart = 1,
                        SrcLen = 47
                    };

                    binaryFormat.Elements.Add(item2);
                }
                break;

            case 6:
            default:
                {
                    // The parity bit is the last bit, and it covers the OddParityOffset - 1 bits
                    // just before it. For example, with NumberOfBits 26 and OddParityOffset 13,
                    // the bit is 25, SrcStart is 13 and SrcLen is 12, so bits 13 through 24 are
                    // covered.
                    if (card_format_->OddParityOffset > 0)
                    {
                        var item = new BinaryElement();
                        item.Type = BinaryElementType.Parity;
                        item.Num = elementIndex++;
                        item.Start = card_format_->NumberOfBits - 1;
                        item.Len = 1;
                        item.ExtParityBinaryElement = new ParityBinaryElement()
                        {
                            Odd = true,
                            SrcStart = card_format_->NumberOfBits - card_format_->OddParityOffset,
                            SrcLen = card_format_->OddParityOffset - 1
                        };

                        binaryFormat.Elements.Add(item);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// This pointer is read by every helper and must stay valid until GetAction returns.
    /// </summary>
    unsafe private CARD_FORMAT_CFG2* card_format_;
}
