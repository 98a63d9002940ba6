/*
 * Reads the price module action heads of the mandant, ordered by running number, either all of
 * them or split into expired and not expired. A head counts as expired only when it has an end
 * that is before now. Each head read keeps copies of its start and end as they were in the
 * database.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Die Koepfe der Preismodul-Aktionen (dbo.pmak) des Mandanten, nach laufender Nummer. Abgelaufen ist eine Aktion,
    /// deren Bis vor jetzt liegt. Ein gelesener Kopf merkt sich Von und Bis als Original.
    /// </summary>
    public class PmakMapper : DatenMapper<Pmak>, IPmakMapper
    {
        private const string _SqlSelect = "SELECT * FROM dbo.pmak WHERE pmak_mandant = @Mandant ";
        private const string _SqlOrderBy = " ORDER BY pmak_nummer";

        public ObservableCollection<Pmak> HoleAlleKopfdaten(ServerParameter serverParameter)
        {
            return HoleAlle(serverParameter);
        }

        public ObservableCollection<Pmak> HoleAlleNichtAbgelaufendenKopfdaten(ServerParameter serverParameter)
        {
            // An open end counts as not expired, and an end equal to now still counts as running.
            return _HoleAlleFuerFilter(serverParameter, new List<Filterkriterium>(),
                _SqlSelect + "AND (pmak_bis IS NULL OR pmak_bis >= CURRENT_TIMESTAMP) " + PlatzhalterWhere + _SqlOrderBy);
        }

        public ObservableCollection<Pmak> HoleAlleAbgelaufendenKopfdaten(ServerParameter serverParameter)
        {
            // A NULL pmak_bis makes the comparison unknown, so heads without an end never appear
            // here.
            return _HoleAlleFuerFilter(serverParameter, new List<Filterkriterium>(),
                _SqlSelect + "AND pmak_bis < CURRENT_TIMESTAMP " + PlatzhalterWhere + _SqlOrderBy);
        }

        public ObservableCollection<Pmak> HoleKopfFuer(ServerParameter serverParameter, int keyPmak)
        {
            return HoleAlleFuerFilter(serverParameter, Filterkriterium.FilterkriterienFuer(Filtertyp.Und, Operator.Gleich, "pmak_key_pmak", keyPmak));
        }

        public int ErmittleNaechsteLaufendeNummer(ServerParameter serverParameter)
        {
            _PruefeServerParameter(serverParameter);
            // The next number is the mandant's highest plus one, so a mandant without heads starts
            // at 1 and a highest value of 7 gives 8.
            return Convert.ToInt32(DbZugriff.HoleSkalar("SELECT COALESCE(MAX(pmak_nummer), 0) + 1 FROM dbo.pmak WHERE pmak_mandant = @Mandant",
                new Dictionary<string, object> { { "@Mandant", serverParameter.Mandant } }));
        }

        /// <summary>
        /// The copies keep the values as read, even after pmak_von or pmak_bis later change on the
        /// object.
        /// </summary>
        public override Pmak ErzeugeDatenObjektAus(IDataRecord datensatz)
        {
            var kopf = base.ErzeugeDatenObjektAus(datensatz);
            kopf.OriginalPmakVon = kopf.pmak_von;
            kopf.OriginalPmakBis = kopf.pmak_bis;
            return kopf;
        }

        protected override void _DefiniereGenerierteSqlStatements()
        {
            _SqlSelectAlle = _SqlSelect + PlatzhalterWhere + _SqlOrderBy;
        }
    }
}
