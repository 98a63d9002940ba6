/*
 * Looks up an order property (code plus description) in a supplied list, either for one position
 * or for a set of positions. Both ErmittleFuer overloads first store the list and then work out
 * the code to look for in _Beig. They then scan the list for the first entry whose
 * beig_eigenschaft matches and copy its description and code into Bezeichnung and Key. A missing
 * or empty position code is treated as "S". For several positions only the selected ones count,
 * and if they use more than one distinct code the result is cleared and reported as success
 * without a lookup.
 */
using System.Collections.ObjectModel;
using System.Linq;
using GlobaleDefinitionen;
using System.Collections.Generic;

namespace ElvoNex.Implementationen.Artikelverwaltung.Auftragsbearbeitung
{
    /// <summary>
    /// Ermittelt die Bestelleigenschaft zu einer AuftragNummer.
    /// </summary>
    public class AnbBestelleigenschaftErmittler : IAnbBestelleigenschaftErmittler
    {
        /// <summary>
        /// Code searched for by _SucheDieBestelleigenschaft; set by _PruefeAnbPosition or
        /// _NimmDieErsteEigenschaftAus before the search runs, and kept between calls.
        /// </summary>
        private string _Beig;

        private ObservableCollection<Beig> _BeigListe;

        /// <summary>
        /// Distinct codes of the selected positions from the last multi-position call; a later
        /// single-position call does not clear it.
        /// </summary>
        private List<string> _ListeBenutzterBestelleigenschaften;

        public string Bezeichnung {
            get;
            internal set;
        }

        public string Key {
            get;
            internal set;
        }

        public bool ErmittleFuer(ObservableCollection<Beig> beigListe, AnbPosition anbPosition)
        {
            if (!_PruefeBeigListe(beigListe)) {
                return false;
            }

            if (!_PruefeAnbPosition(anbPosition)) {
                return false;
            }

            return _SucheDieBestelleigenschaft();
        }

        public bool ErmittleFuer(ObservableCollection<Beig> beigListe, ObservableCollection<AnbPosition> anbPositionen)
        {
            if (!_PruefeBeigListe(beigListe)) {
                return false;
            }

            if (!_PruefeAnbPositionen(anbPositionen)) {
                return false;
            }

            // With more than one distinct code, Bezeichnung and Key were already set to null, so
            // true here means mixed codes, not a match. Example: selected codes A, A, B give [A,
            // B], count 2, and no search runs.
            if (_ListeBenutzterBestelleigenschaften != null && _ListeBenutzterBestelleigenschaften.Count > 1) {
                return true;
            }

            return _SucheDieBestelleigenschaft();
        }

        private bool _PruefeBeigListe(ObservableCollection<Beig> beigListe)
        {
            if (beigListe == null || !beigListe.Any()) {
                return false;
            }
            _BeigListe = beigListe;
            return true;
        }

        private bool _PruefeAnbPosition(AnbPosition anbPosition)
        {
            if (anbPosition == null) {
                return false;
            }

            _Beig = string.IsNullOrEmpty(anbPosition.Beig) ? "S" : anbPosition.Beig;
            return true;
        }

        private bool _PruefeAnbPositionen(ObservableCollection<AnbPosition> anbPositionen)
        {
            if (_WurdenKeinePositionenGewaehlt(anbPositionen)) {
                return false;
            }

            return _ErmittleErsteEigenschaftDer(anbPositionen);
        }

        private bool _WurdenKeinePositionenGewaehlt(IEnumerable<AnbPosition> anbPositionen)
        {
            return (anbPositionen == null) || (!anbPositionen.Any());
        }

        private bool _ErmittleErsteEigenschaftDer(IEnumerable<AnbPosition> anbPositionen)
        {
            _ErmittleEindeutigeListeDerAusgewaehlten(anbPositionen);

            if (_IstDasErgebnisNichtEindeutig()) {
                Bezeichnung = null;
                Key = null;
                return true;
            }

            return _NimmDieErsteEigenschaftAus();
        }

        private void _ErmittleEindeutigeListeDerAusgewaehlten(IEnumerable<AnbPosition> anbPositionen)
        {
            // Null and empty codes stay separate entries here, so null and "" count as two codes;
            // only the single-entry case maps them to "S".
            _ListeBenutzterBestelleigenschaften = anbPositionen.Where(x => x.Ausgewaehlt).Select(x => x.Beig).Distinct().ToList();
        }

        private bool _IstDasErgebnisNichtEindeutig()
        {
            return (_ListeBenutzterBestelleigenschaften == null) || _ListeBenutzterBestelleigenschaften.Count() != 1;
        }

        private bool _NimmDieErsteEigenschaftAus()
        {
            var beig = _ListeBenutzterBestelleigenschaften.FirstOrDefault();
            if (string.IsNullOrEmpty(beig)) {
                beig = "S";
            }
            _Beig = beig;
            return true;
        }

        private bool _SucheDieBestelleigenschaft()
        {
            // The first matching entry wins; if none matches, false is returned and Bezeichnung
            // and Key keep their earlier values.
            foreach (var beigEinzeln in _BeigListe) {
                if (beigEinzeln.beig_eigenschaft != _Beig) {
                    continue;
                }

                Bezeichnung = beigEinzeln.beig_bez;
                Key = beigEinzeln.beig_eigenschaft;

                return true;
            }
            return false;
        }
    }
}
