/*
 * Extends IDispoBuchungMapper, not IDatenMapper, with the booking steps for goods receipts:
 * creating a receipt that returns an int, booking a position under a keyWkop, booking onto dispo,
 * and cancelling a position.
 */
using GlobaleDefinitionen;
using GlobaleDefinitionen.Buchungen;

namespace ElvoNex.Datenzugriff
{
    public interface IWareneingangMapper : IDispoBuchungMapper
    {
        int LegeWareneingangAn(ServerParameter serverParameter, IBuchungWareneingang buchung);
        void BucheWareneingangPosition(ServerParameter serverParameter, IBuchungWareneingang buchung, int keyWkop, IBuchungWareneingangPosition position);
        int BucheEingangAufDispo(ServerParameter serverParameter, IBuchungWareneingang buchung, IBuchungWareneingangPosition position);
        int StorniereWareneingangPosition(ServerParameter serverParameter, BuchungWareneingangStorno buchung, IBuchungsPosition position);
    }
}
