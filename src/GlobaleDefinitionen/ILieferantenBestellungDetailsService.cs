/*
 * WCF query that loads LieferantenBestellungDetails for the given order numbers, narrowed by
 * supplier article number, own article number and model.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    [ServiceContract]
    public interface ILieferantenBestellungDetailsService
    {
        [OperationContract]
        ObservableCollection<LieferantenBestellungDetails> LadeBestellungDetailsFuerFilter(ServerParameter serverParameter, List<int> bestellNummern,
            bool alleAuftragpositionenAnzeigen, string lieferantenArtikelNummer, string eigeneArtikelNummer, string artikelModell);
    }
}
