/*
 * Reads and saves the campaign heads of the caller's client, split into expired and not expired by
 * comparing mpak_bis with the database's CURRENT_TIMESTAMP. Heads built by ErzeugeDatenObjektAus
 * copy their loaded start and end dates into the Original properties. Saving changes the
 * InBearbeitung status to Geaendert before the base save runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Die Koepfe der Marktplatzpreis-Aktionen (dbo.mpak) des Mandanten, nach laufender Nummer. Abgelaufen ist eine Aktion,
    /// deren Bis vor jetzt liegt. Ein gelesener Kopf merkt sich Von und Bis als Original; ein Kopf in Bearbeitung wird aktualisiert.
    /// </summary>
    public class MpakMapper : DatenMapper<Mpak>, IMpakMapper
    {
        private const string _SqlSelect = "SELECT * FROM dbo.mpak WHERE mpak_mandant = @Mandant ";
        private const string _SqlOrderBy = " ORDER BY mpak_nummer";

        public ObservableCollection<Mpak> HoleAlleNichtAbgelaufendenAktionen(ServerParameter serverParameter)
        {
            // A head without an end date counts as not expired; the expired query's mpak_bis <
            // CURRENT_TIMESTAMP is never true for NULL, so such heads appear only here.
            return _HoleAlleFuerFilter(serverParameter, new List<Filterkriterium>(),
                _SqlSelect + "AND (mpak_bis IS NULL OR mpak_bis >= CURRENT_TIMESTAMP) " + PlatzhalterWhere + _SqlOrderBy);
        }

        public ObservableCollection<Mpak> HoleAlleAbgelaufendenAktionen(ServerParameter serverParameter)
        {
            return _HoleAlleFuerFilter(serverParameter, new List<Filterkriterium>(),
                _SqlSelect + "AND mpak_bis < CURRENT_TIMESTAMP " + PlatzhalterWhere + _SqlOrderBy);
        }

        public Mpak HoleKopfFuer(ServerParameter serverParameter, int keyMpak)
        {
            // Returns null when no head has this key.
            return HoleAlleFuerFilter(serverParameter, Filterkriterium.FilterkriterienFuer(Filtertyp.Und, Operator.Gleich, "mpak_key_mpak", keyMpak)).FirstOrDefault();
        }

        public int ErmittleNaechsteLaufendeNummer(ServerParameter serverParameter)
        {
            _PruefeServerParameter(serverParameter);
            // COALESCE yields 1 for a client without heads; with a highest number of 7, the next
            // is 8.
            return Convert.ToInt32(DbZugriff.HoleSkalar("SELECT COALESCE(MAX(mpak_nummer), 0) + 1 FROM dbo.mpak WHERE mpak_mandant = @Mandant",
                new Dictionary<string, object> { { "@Mandant", serverParameter.Mandant } }));
        }

        public override FehlerObjekt Speichere(ServerParameter serverParameter, Mpak element)
        {
            if (element.Status == ElementStatus.InBearbeitung)
            {
                // Other statuses are passed to the base save unchanged.
                element.Status = ElementStatus.Geaendert;
            }
            return base.Speichere(serverParameter, element);
        }

        public override Mpak ErzeugeDatenObjektAus(IDataRecord datensatz)
        {
            var kopf = base.ErzeugeDatenObjektAus(datensatz);
            // Copied after the base mapping, so the originals keep the values as read even after
            // mpak_von or mpak_bis are edited.
            kopf.OriginalMpakVon = kopf.mpak_von;
            kopf.OriginalMpakBis = kopf.mpak_bis;
            return kopf;
        }

        protected override void _DefiniereGenerierteSqlStatements()
        {
            _SqlSelectAlle = _SqlSelect + PlatzhalterWhere + _SqlOrderBy;
        }
    }
}
