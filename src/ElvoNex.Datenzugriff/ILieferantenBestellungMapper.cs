/*
 * Adds two reads of supplier orders, plus a settable error holder. One read filters by status,
 * nullable date, article numbers, order property, document number, model, season and a show-all
 * flag. The other takes a plain list of order numbers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface ILieferantenBestellungMapper : IDatenMapper<LieferantenBestellung>
    {
        ObservableCollection<LieferantenBestellung> LadeAlleBestellungenFuerFilter(ServerParameter serverParameter, int status, DateTime? datum,
            string lieferantenArtikelNummer, string eigeneArtikelNummer, string bestellEigenschaft, bool alleAuftragpositionenAnzeigen,
            string belegnummer, string modell, int keySaison);

        ObservableCollection<LieferantenBestellung> LadeBestellungenFuer(ServerParameter serverParameter, List<int> bestellnummern);

        FehlerObjekt AktuelleFehlermeldungen { get; set; }
    }
}
