/*
 * Extends the Bkop mapper with order head queries and bulk updates. The queries give the supplier
 * key of an article's last order as an int?, the next order number, and the order numbers that
 * start with a prefix. Two updates act on lists of order numbers and return an int.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IBkopMapper : IDatenMapper<Bkop>
    {
        int? HoleKeyLiefDerLetztenBestellungFuer(ServerParameter serverParameter, int keyAgru);
        int HoleNaechsteBestellnummer(ServerParameter serverParameter);
        System.Collections.Generic.IList<string> HoleAuftragsnummernDieBeginnenMit(ServerParameter serverParameter, string anfang);
        int SetzeStatusAufBestelltUndDruckDatum(ServerParameter serverParameter, System.Collections.Generic.List<int> bestellNummern);
        int AktualisiereAuftragsSaison(ServerParameter serverParameter, int saison, System.Collections.Generic.IList<int> bestellNummern);
    }
}
