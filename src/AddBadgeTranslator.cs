/*
 * Turns an unmanaged badge record into an add-or-modify credential action. GetAction derives the
 * PIN length from the pin type given to the constructor, keeps only the numeric characters of the
 * pass code within that length, and collects access level ids stored after the fixed fields. It
 * then maps a 255 policy override to null and builds UTC validity dates. The badge pointer is
 * dereferenced only inside GetAction and must stay valid until then.
 */
using System;
using System.Collections.Generic;
using Z9Connection.DataAccess;
using Z9Connection.Model;
using Z9OnGuardWrapperManaged.Translators;

public class AddBadgeTranslator : ITranslator
{
    unsafe public AddBadgeTranslator(_BADGE3* badge, short pin_type)
    {
        badge_ = badge;
        pin_type_ = pin_type;
    }

    unsafe public ISpCoreRecordAction GetAction()
    {
        int pin_type_digit = 0;

        // Pin type 1 reads 4 characters, 2 reads 6, 3 reads 9; any other value reads none, which
        // leaves the PIN empty.
        switch (pin_type_)
        {
            case 1: pin_type_digit = 4; break;
            case 2: pin_type_digit = 6; break;
            case 3: pin_type_digit = 9; break;
            default: pin_type_digit = 0; break;
        }

        string pin_psc = "";
        for (int i = 0; i < pin_type_digit; i++)
        {
            if (Char.IsNumber((char)badge_->PassCode[i]))
                pin_psc += (char)badge_->PassCode[i];
        }

        List<int> multi_acls = new List<int>();
        // The record is read as a sequence of ints starting at byte offset 104 (int index 26),
        // four bytes per step, while the offset is below 616, so at most 128 ids are read. The
        // first zero stops the scan, so ids after a zero are never collected.
        int acl_index = 104;
        do
        {
            int acl_Id = *((int*)badge_ + acl_index / 4);
            if (acl_Id == 0)
                break;

            multi_acls.Add(acl_Id);
            acl_index += 4;
        } while (acl_index < 616);

        int? dm_policy_override;

        // A stored value of 255 becomes a null override; any other value is passed on as is.
        if (badge_->DmPolicyOverride != 255) dm_policy_override = badge_->DmPolicyOverride;
        else dm_policy_override = null;

        // Both dates are built as UTC from the record's parts; DateTime throws if a part is out of
        // range, for example a zero month.
        return new AddModifyCredentialAction(new Badge(badge_->Unid, badge_->CardNumber, badge_->FacilityCode,
            new DateTime(badge_->ValidFrom.year, badge_->ValidFrom.month, badge_->ValidFrom.day,
            badge_->ValidFrom.hour, badge_->ValidFrom.min, badge_->ValidFrom.second, DateTimeKind.Utc),
            new DateTime(badge_->ValidTo.year, badge_->ValidTo.month, badge_->ValidTo.day,
            badge_->ValidTo.hour, badge_->ValidTo.min, badge_->ValidTo.second, DateTimeKind.Utc),
            pin_psc, badge_->IsBlackList == 1, badge_->DoorModeOverride == 1,
            dm_policy_override, multi_acls.ToArray()));
    }

    unsafe private _BADGE3* badge_;
    private short pin_type_;

}
