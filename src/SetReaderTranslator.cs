/*
 * Builds a set-reader action for a controller from an unmanaged reader definition. The reader's
 * door mode is converted into a DoorModeType on the way.
 */
using Z9OnGuardWrapperManaged.Translators;
using Z9Connection;
using Z9Connection.DataAccess;
using Z9.Spcore.Proto;
using Z9Connection.Model;

class SetReaderTranslator : ITranslator
{
    unsafe public SetReaderTranslator(_READERDEF3* reader_definition, int controller_unid)
    {
        reader_definition_ = reader_definition;
        controller_unid_ = controller_unid;
    }

    unsafe public ISpCoreRecordAction GetAction()
    {
        // The door mode byte is cast to a char, converted from its OnGuard form, and then
        // converted again to the DoorModeType the action expects.
        DoorModeType door_mode = Utilities.ConvertDoorModeToType(Utilities.ConvertOnGuardDoorMode((char)reader_definition_->DoorMode));
        return new SetReaderAction(controller_unid_, reader_definition_->Unid, reader_definition_->ReaderNumber, door_mode);
    }

    unsafe private _READERDEF3* reader_definition_;
    private int controller_unid_;
}
