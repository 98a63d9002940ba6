using System.Collections.Generic;
using System.Collections.ObjectModel;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IRetourenUebersichtMapper : IDatenMapper<RetourenUebersicht>
    {
        bool MitBild { get; set; }
        void AktualisiereSqlStatements();
        void AktualisiereSqlStatementsFuerCsv();
        ObservableCollection<RetourenUebersicht> HoleRetourenFuer(ServerParameter serverParameter, IList<Filterkriterium> filter, IList<Ferg> fergListe, Dictionary<int, ListenDefinition> artikellistenDefinitionen);
    }
}
