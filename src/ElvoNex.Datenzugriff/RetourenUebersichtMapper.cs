using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ElvoNex.Resourcen;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Die Zeilen der Retourenuebersicht mit den Spalten der Listeneinstellung. Die Liste zeigt auf Wunsch (MitBild) den Bildnamen;
    /// der CSV-Export nie.
    /// </summary>
    public class RetourenUebersichtMapper : DatenMapper<RetourenUebersicht>, IRetourenUebersichtMapper
    {
        private readonly RvwUebersichtSqlErsteller _SqlErsteller;
        private readonly WinWaResourcenManager _ResourcenManager;
        private bool _FuerCsv;

        public RetourenUebersichtMapper(RvwUebersichtSqlErsteller sqlErsteller, WinWaResourcenManager resourcenManager)
        {
            _SqlErsteller = sqlErsteller;
            _ResourcenManager = resourcenManager;
        }

        public bool MitBild { get; set; }

        public void AktualisiereSqlStatements()
        {
            _FuerCsv = false;
            _DefiniereGenerierteSqlStatements();
        }

        public void AktualisiereSqlStatementsFuerCsv()
        {
            _FuerCsv = true;
            _DefiniereGenerierteSqlStatements();
        }

        public ObservableCollection<RetourenUebersicht> HoleRetourenFuer(ServerParameter serverParameter, IList<Filterkriterium> filter, IList<Ferg> fergListe, Dictionary<int, ListenDefinition> artikellistenDefinitionen)
        {
            return _HoleAlleFuerFilter(serverParameter, filter, _SqlErsteller.ErstelleSql(fergListe, artikellistenDefinitionen, _MitBildname()));
        }

        protected override void _DefiniereGenerierteSqlStatements()
        {
            var alle = new RetListenDefinitionen().Keys.Select(x => new Ferg { ferg_listenreferenz = (short)x }).ToList();
            _SqlSelectAlle = _SqlErsteller.ErstelleSql(alle, null, _MitBildname());
        }

        private bool _MitBildname()
        {
            return MitBild && !_FuerCsv;
        }
    }
}
