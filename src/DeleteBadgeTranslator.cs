/*
 * Builds a credential delete action keyed only by the card number passed to the constructor.
 */
using Z9Connection.DataAccess;
using Z9OnGuardWrapperManaged.Translators;

class DeleteBadgeTranslator : ITranslator
{
    public DeleteBadgeTranslator(long card_number)
    {
        card_number_ = card_number;
    }

    public ISpCoreRecordAction GetAction()
    {
        return new DeleteCredentialAction(card_number_);
    }

    private long card_number_;
}
