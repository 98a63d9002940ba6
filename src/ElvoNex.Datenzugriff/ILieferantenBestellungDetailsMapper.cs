/*
 * Adds a read of supplier order details for a list of order numbers. It filters by supplier or own
 * article number or by model, and a flag shows all order positions.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface ILieferantenBestellungDetailsMapper : IDatenMapper<LieferantenBestellungDetails>
    {
        ObservableCollection<LieferantenBestellungDetails> LadeBestellungDetailsFuerFilter(ServerParameter serverParameter, List<int> bestellNummern,
            bool alleAuftragpositionenAnzeigen, string lieferantenArtikelNummer, string eigeneArtikelNummer, string artikelModell);
    }
}
