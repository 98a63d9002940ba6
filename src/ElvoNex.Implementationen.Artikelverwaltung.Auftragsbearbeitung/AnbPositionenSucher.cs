/*
 * Sorts order-reception positions into four groups by which keys they carry, and builds one list
 * of search positions per group. ErmittleAktualisierbarePositionen filters the given positions
 * into the groups and concatenates them. Erstelle resets four private lists, fills each with
 * deduplicated key combinations taken from the positions, and hands the lists out in a new
 * AnbPositionSuchParameter. Because the lists are instance state that each Erstelle call replaces,
 * parameter objects returned earlier keep the lists they were given.
 */
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Auftragsbearbeitung
{
    #pragma warning disable 1591

    public class AnbPositionenSucher : IAnbPositionenSucher
    {
        public AnbPositionSuchParameter AnbPositionSuchParameter { get; private set; }

        /// <summary>
        /// Groups appear in the result in this order: with order, without order, DesAdv, new
        /// articles. The filters exclude each other (BestellNr &gt; 0 versus 0, KeyWkop &gt; 0
        /// versus 0), so no position is added twice. A position matching none of them is left out,
        /// for example KeyWkop 5 with KeyWpar 0, or all keys zero with Menge 3.
        /// </summary>
        public IList<AnbPosition> ErmittleAktualisierbarePositionen(IList<AnbPosition> positionen)
        {
            var aktualisierbarePositionen = new List<AnbPosition>();
            aktualisierbarePositionen.AddRange(_ErmittlePositionenMitAuftragFuer(positionen));
            aktualisierbarePositionen.AddRange(_ErmittlePositionenOhneAuftragFuer(positionen));
            aktualisierbarePositionen.AddRange(_ErmittlePositionenDesAdvFuer(positionen));
            aktualisierbarePositionen.AddRange(_ErmittlePositionenFuerNeueArtikel(positionen));
            return aktualisierbarePositionen;
        }

        public AnbPositionSuchParameter Erstelle(IList<AnbPosition> positionen)
        {
            // Must run before _ErstelleSuchParameter, because the fill methods only Add to the
            // lists. Without it the lists would be null on the first call or still hold entries
            // from an earlier call.
            _Initialisiere();
            _ErstelleSuchParameter(positionen);

            return new AnbPositionSuchParameter
                {
                    SuchpositionenMitAuftrag = _SuchpositionenMitAuftrag,
                    SuchpositionenOhneAuftrag = _SuchpositionenOhneAuftrag,
                    SuchpositionenFuerDesAdv = _SuchpositionenFuerDesAdv,
                    SuchpositionenFuerNeuenArtikel = _SuchpositionenFuerNeuenArtikel
                };
        }

        private void _Initialisiere()
        {
            _SuchpositionenMitAuftrag = new List<AnbAusgewaehltePosition>();
            _SuchpositionenOhneAuftrag = new List<AnbAusgewaehltePosition>();
            _SuchpositionenFuerDesAdv = new List<AnbAusgewaehltePosition>();
            _SuchpositionenFuerNeuenArtikel = new List<AnbAusgewaehltePosition>();
        }

        private IEnumerable<AnbPosition> _ErmittlePositionenMitAuftragFuer(IEnumerable<AnbPosition> positionen)
        {
            // No goods-receipt keys, but both the order number and the line number are positive.
            return positionen
                .Where(p => (p.KeyWkop == 0) && (p.KeyWpar == 0) && (p.BestellNr > 0) && (p.LfdNr > 0))
                .ToList();
        }

        private IEnumerable<AnbPosition> _ErmittlePositionenOhneAuftragFuer(IEnumerable<AnbPosition> positionen)
        {
            // Both goods-receipt keys are positive, regardless of BestellNr and LfdNr.
            return positionen
                .Where(p => (p.KeyWkop > 0) && (p.KeyWpar > 0))
                .ToList();
        }

        private IEnumerable<AnbPosition> _ErmittlePositionenDesAdvFuer(IEnumerable<AnbPosition> positionen)
        {
            // All four keys are zero, nothing is open or ordered, and DesAdvMenge is nonzero,
            // which includes negative values.
            return positionen
                .Where(p => (p.BestellNr == 0) && (p.LfdNr == 0) && (p.KeyWkop == 0) && (p.KeyWpar == 0) 
                            && (p.Offen == 0) && (p.Menge == 0) && (p.DesAdvMenge != 0))
                .ToList();
        }

        private IEnumerable<AnbPosition> _ErmittlePositionenFuerNeueArtikel(IEnumerable<AnbPosition> positionen)
        {
            // Same as the DesAdv filter except that DesAdvMenge must be zero.
            return positionen
                .Where(p => (p.BestellNr == 0) && (p.LfdNr == 0) && (p.KeyWkop == 0) && (p.KeyWpar == 0) 
                            && (p.Offen == 0) && (p.Menge == 0) && (p.DesAdvMenge == 0))
                .ToList();
        }

        private void _ErstelleSuchParameter(IList<AnbPosition> positionen)
        {
            _ErstelleSuchpositionenFuerWareneingang(positionen);
            _ErstelleSuchpositionenFuerBestellnummer(positionen);
            _ErstelleSuchpositionenFuerDesAdv(positionen);
            _ErstelleSuchpositionenFuerNeueArtikel(positionen);
        }

        private void _ErstelleSuchpositionenFuerWareneingang(IEnumerable<AnbPosition> positionen)
        {
            _ErstelleSuchpositionFuerWareneingangOhneErstverteilung(positionen);
        }

        private void _ErstelleSuchpositionFuerWareneingangOhneErstverteilung(IEnumerable<AnbPosition> positionen)
        {
            // Distinct compares the anonymous values by their properties. Two positions with
            // KeyAgru 3, KeyWkop 10 and KeyWpar 20 give a single search position.
            var positionAttributeFuerErstverteilung = positionen
                .Where(p => (p.KeyWkop > 0) && (p.KeyWpar > 0))
                .Select(p => new { p.KeyAgru, p.KeyWkop, p.KeyWpar })
                .Distinct()
                .ToList();

            foreach (var positionAttribut in positionAttributeFuerErstverteilung)
                _SuchpositionenOhneAuftrag.Add(new AnbAusgewaehltePosition
                    {
                        KeyAgru = positionAttribut.KeyAgru,
                        KeyWkop = positionAttribut.KeyWkop,
                        KeyWpar = positionAttribut.KeyWpar
                    });
        }

        private void _ErstelleSuchpositionenFuerBestellnummer(IEnumerable<AnbPosition> positionen)
        {
            // Uses the same filter as _ErmittlePositionenMitAuftragFuer. Lines (BestellNr 500,
            // LfdNr 1) twice plus (500, 2) yield two search positions.
            var bestellNrZeilenNrListe = positionen
          .Where(p => (p.KeyWkop == 0) && (p.KeyWpar == 0) && (p.BestellNr > 0) && (p.LfdNr > 0))
          .Select(p => new { p.BestellNr, p.LfdNr })
          .Distinct()
          .ToList();

            foreach (var bestellNrZeilenNr in bestellNrZeilenNrListe)
                _SuchpositionenMitAuftrag.Add(new AnbAusgewaehltePosition
                    {
                        BestellNr = bestellNrZeilenNr.BestellNr,
                        LaufendeNr = bestellNrZeilenNr.LfdNr
                    });
        }

        private void _ErstelleSuchpositionenFuerDesAdv(IList<AnbPosition> positionen)
        {
            // One search position is added per distinct KeyDadk, each carrying the KeyDadp values
            // collected for that key.
            var dadkKeyListe = _ErzeugeDadkKeyListe(positionen);

            foreach (var dadkKey in dadkKeyListe)
            {
                var dadpListe = _ErzeugeDadpListe(positionen, dadkKey);

                _SuchpositionenFuerDesAdv.Add(new AnbAusgewaehltePosition
                {
                    KeyDadk = dadkKey,
                    KeyDadpListe = dadpListe
                });
            }
        }

        private void _ErstelleSuchpositionenFuerNeueArtikel(IEnumerable<AnbPosition> positionen)
        {
            // Unlike _ErmittlePositionenFuerNeueArtikel, this filter does not check Offen or
            // Menge. KeyAgru values of positions with open or ordered quantities are therefore
            // included too.
            var agruList = positionen
                    .Where(p => (p.KeyWkop == 0) && (p.KeyWpar == 0) && (p.BestellNr == 0) 
                                && (p.LfdNr == 0) && (p.DesAdvMenge == 0))
                    .Select(p => new { p.KeyAgru })
                    .Distinct()
                    .ToList();

            foreach (var agru in agruList)
                _SuchpositionenFuerNeuenArtikel.Add(new AnbAusgewaehltePosition
                    {
                        KeyAgru = agru.KeyAgru
                    });
        }

        private IEnumerable<int> _ErzeugeDadkKeyListe(IEnumerable<AnbPosition> positionen)
        {
            // Admits only positions without order and goods-receipt keys whose every size entry
            // has positive KeyDadk and KeyDadp. A position with an empty Groessen list passes All
            // but contributes nothing through SelectMany.
            return positionen
                .Where(p => (p.BestellNr == 0) && (p.LfdNr == 0) && (p.KeyWkop == 0) && (p.KeyWpar == 0)
                            && (p.Groessen.All(x => (x.KeyDadk > 0) && (x.KeyDadp > 0))))
                .SelectMany(p => p.Groessen)
                .Select(d => d.KeyDadk)
                .Distinct()
                .ToList();
        }

        private List<int> _ErzeugeDadpListe(IEnumerable<AnbPosition> positionen, int dadkKey)
        {
            // Collects from every position with non-null Groessen, not only those admitted by
            // _ErzeugeDadkKeyListe, and keeps duplicates. Sizes (7, 1) and (7, 2) in one position
            // and (7, 1) in another give [1, 2, 1] for key 7.
            var dadpListe = positionen
                .Where(z => z.Groessen != null)
                .SelectMany(x => x.Groessen)
                .Where(y => y.KeyDadk == dadkKey);

            return dadpListe
                .Select(pos => pos.KeyDadp).ToList();
        }


        /// <summary>
        /// These four lists are filled by Erstelle, and the returned parameter object shares these
        /// instances. The next Erstelle assigns new lists instead of clearing these ones.
        /// </summary>
        private IList<AnbAusgewaehltePosition> _SuchpositionenMitAuftrag { get; set; }

        private IList<AnbAusgewaehltePosition> _SuchpositionenOhneAuftrag { get; set; }

        private IList<AnbAusgewaehltePosition> _SuchpositionenFuerDesAdv { get; set; }

        private IList<AnbAusgewaehltePosition> _SuchpositionenFuerNeuenArtikel { get; set; }
    }
}
