/*
 * Extends IDatenMapper<RetourenUebersicht> with a filtered overview query, and with lookups and
 * status updates that work on lists of Rvwp keys. It also exposes a MitBild flag and two
 * statement-refresh methods, one of them for CSV.
 */
using System;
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
        IList<int> HoleRvwpKeysMitStatusLieferantNichtErledigt(ServerParameter serverParameter, IList<int> keysRvwp);
        /// <summary>
        /// Takes a list of Rvwp keys, so one call covers several returns; SetzeKundenStatus below
        /// sets a short status over such a list in the same way.
        /// </summary>
        FehlerObjekt SetzeLieferantenantwort(ServerParameter serverParameter, IList<int> keysRvwp, decimal gutschriftswert, DateTime datum, short lieferantenAntwort, bool kundeIstBenachrichtigt);
        FehlerObjekt SetzeKundenStatus(ServerParameter serverParameter, IList<int> keysRvwp, short status);
    }
}
