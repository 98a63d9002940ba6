/*
 * Builds an article-number layout from the Arau rows returned by IArauService and uses it to
 * assemble article numbers. Ermittel loads the rows into _Aufbau, takes each row whose arau_spalte
 * is 1, maps its arau_element to an element object through the factory delegates, and records that
 * element's start position and width in a fresh ArtikelNrEnthaelt. ErstelleArtikelNrAus then
 * orders those elements by StartPos and concatenates the value each one produces from the
 * parameter. Callers pass database access through InitialisiereImplementation, run Ermittel, and
 * only then use Enthaelt, Gebe or ErstelleArtikelNrAus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex;
using ElvoNex.Datenzugriff;
using ElvoNex.Resourcen;
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge {
    public class ArtikelNrBestandteileverwalter : IArtikelNrBestandteileverwalter {
        private readonly IArauService _ArauImplemantation;

        /// <summary>
        /// Holds every row from the last non-empty HoleAlle result. The column filter reads it, and
        /// so do the position and width lookups in _ErstellenElemetInfos.
        /// </summary>
        private List<Arau> _Aufbau;
        /// <summary>
        /// Ermittel and ErstelleArtikelNrAus each replace this list, so Fehler only reports
        /// problems from the most recent of those calls.
        /// </summary>
        private List<string> _FehlerListe;

        private IArtikelNrEnthaelt _ArtikelNrEnthaelt;

        /// <summary>
        /// Joins the collected messages with Environment.NewLine. It returns an empty string before
        /// either Ermittel or ErstelleArtikelNrAus has run.
        /// </summary>
        public string Fehler {
            get {
                if (_FehlerListe != null)
                    return string.Join(Environment.NewLine, _FehlerListe);
                return string.Empty;
            }
        }

        public IArtikelNrEnthaelt ArtikelNrEnthaelt {
            get { return _ArtikelNrEnthaelt; }
            private set { _ArtikelNrEnthaelt = value; }
        }

        /// <summary>
        /// Set from the count of all Arau rows in every column, not only the rows with arau_spalte
        /// 1 that become elements.
        /// </summary>
        public byte AnzahlStellenArtNr { get; private set; }

        public bool DefinitionGeladen { get; private set; }

        public ArtikelNrBestandteileverwalter()
            : this(new ArauImplementation()) {
        }

        /// <summary>
        /// Every read of the layout goes through this service. The parameterless constructor
        /// supplies ArauImplementation.
        /// </summary>
        public ArtikelNrBestandteileverwalter(IArauService arauImplemantation) {
            _ArauImplemantation = arauImplemantation;
            DefinitionGeladen = false;
        }

        /// <summary>
        /// Hands the database access to the Arau service, which Ermittel then queries through
        /// HoleAlle.
        /// </summary>
        public void InitialisiereImplementation(IDbZugriff dbZugriff) {
            _ArauImplemantation.InitialisiereImplementation(dbZugriff);
        }

        /// <summary>
        /// Discards the previous definition, error list and loaded flag before querying, so a
        /// failed call leaves no stale layout behind. DefinitionGeladen becomes true only when rows
        /// were found and at least one of them has arau_spalte 1.
        /// </summary>
        public bool Ermittel(ServerParameter serverParameter) {
            try {
                ArtikelNrEnthaelt = new ArtikelNrEnthaelt();
                _FehlerListe = new List<string>();
                DefinitionGeladen = false;
                var aufbau = _ArauImplemantation.HoleAlle(serverParameter);
                // A null or empty result is both recorded in Fehler and logged, and Ermittel
                // returns false.
                if (aufbau == null || !aufbau.Any()) {
                    _FehlerListe.Add(
                        "Der ArtikelNrBestandteileVerwalter konnte den Aufbau der ArtikelNr nicht ermittelt.");
                    LogSchreiber.SchreibeLogEintrag(LogLevel.Error,
                        "Der ArtikelNrBestandteileVerwalter konnte den Aufbau der ArtikelNr nicht ermittelt.",
                        serverParameter.UserId, "ArtikelNrBestandteileermittler");
                    return false;
                }
                _Aufbau = aufbau.ToList();
                // When no row has arau_spalte 1, this returns false without adding any message to
                // Fehler.
                if (!_ErmittelArtikelNrBestandteile()) {
                    return false;
                }
                AnzahlStellenArtNr = (byte)_Aufbau.Count;
                DefinitionGeladen = true;
                return true;
            }
            catch (Exception ex) {
                LogSchreiber.SchreibeException(LogLevel.Error, ex,
                    serverParameter != null ? serverParameter.UserId : "User",
                    "ArtikelNrBestandteileVerwalter");
            }
            return false;
        }

        /// <summary>
        /// ArtikelNrEnthaelt is only assigned by Ermittel, so this method and Gebe need Ermittel to
        /// have run first.
        /// </summary>
        public bool Enthaelt(ArtikelNrBestandteilTyp bestandteil) {
            return ArtikelNrEnthaelt.Enthaelt(bestandteil);
        }

        public IArtikelNrElement Gebe(ArtikelNrBestandteilTyp bestandteil) {
            return _ArtikelNrEnthaelt.Gebe(bestandteil);
        }

        /// <summary>
        /// Returns an empty string when no definition is loaded. A part that is null, empty or
        /// contains a space is recorded in Fehler but still appended, so callers must check Fehler
        /// as well as the result. For example, parts "AB" at StartPos 1 and "123" at StartPos 3
        /// give "AB123".
        /// </summary>
        public string ErstelleArtikelNrAus(ArtikelNummerErstellerParameter parameter) {
            var artikelNr = string.Empty;
            _FehlerListe = new List<string>();
            if (ArtikelNrEnthaelt == null || ArtikelNrEnthaelt.ArtikelNrBestandteile == null) {
                return artikelNr;
            }
            var elemente = ArtikelNrEnthaelt.ArtikelNrBestandteile.OrderBy(x => x.StartPos);
            foreach (var element in elemente) {
                var nrBestandteil = element.ErtelleWertFuerArtNr(parameter);
                if (string.IsNullOrEmpty(nrBestandteil) || nrBestandteil.Contains(" ")) {
                    _FehlerListe.Add(string.Format("Der Artikelnummern-Bestandteil '{0}' konnte nicht vollständig gesetzt werden '{1}'.", element.Typ, nrBestandteil));
                }
                artikelNr += nrBestandteil;
            }
            return artikelNr;
        }

        #region Private Methoden

        /// <summary>
        /// Each element type is created through these internal delegates rather than directly. Code
        /// with internal access can therefore swap the objects that _FuegeArtNrBestandteilHinzu
        /// produces.
        /// </summary>
        internal Func<ArtikelNrElement> _ArtikelNrElementFarbe = () => new ArtikelNrElementFarbe();
        internal Func<ArtikelNrElement> _ArtikelNrElementMaterial = () => new ArtikelNrElementMaterial();
        internal Func<ArtikelNrElement> _ArtikelNrElementForm = () => new ArtikelNrElementForm();
        internal Func<ArtikelNrElement> _ArtikelNrElementWeite = () => new ArtikelNrElementWeite();
        internal Func<ArtikelNrElement> _ArtikelNrElementAbsatz = () => new ArtikelNrElementAbsatz();
        internal Func<ArtikelNrElement> _ArtikelNrElementFutter = () => new ArtikelNrElementFutter();
        internal Func<ArtikelNrElement> _ArtikelNrElementSohle = () => new ArtikelNrElementSohle();
        internal Func<ArtikelNrElement> _ArtikelNrElementErlebnis = () => new ArtikelNrElementErlebnis();
        internal Func<ArtikelNrElement> _ArtikelNrElementBranche = () => new ArtikelNrElementBranche();
        internal Func<ArtikelNrElement> _ArtikelNrElementFedasKategorie = () => new ArtikelNrElementFedas_Kategorie();
        internal Func<ArtikelNrElement> _ArtikelNrElementFedasErlebnisbereich = () => new ArtikelNrElementFedas_Erlebnisbereich();
        internal Func<ArtikelNrElement> _ArtikelNrElementFedasHauptgruppe = () => new ArtikelNrElementFedas_Hauptgruppe();
        internal Func<ArtikelNrElement> _ArtikelNrElementFedasUntergruppe = () => new ArtikelNrElementFedas_Untergruppe();
        internal Func<ArtikelNrElement> _ArtikelNrElementSaison = () => new ArtikelNrElementSaison();
        internal Func<ArtikelNrElement> _ArtikelNrElementJahreskennzeichen = () => new ArtikelNrElementJahreskennzeichen();
        internal Func<ArtikelNrElement> _ArtikelNrElementWarengruppen = () => new ArtikelNrElementWarengruppen();
        internal Func<ArtikelNrElement> _ArtikelNrElementLaufendenNr = () => new ArtikelNrElementLaufenden_Nr();
        internal Func<ArtikelNrElement> _ArtikelNrElementBindestrich = () => new ArtikelNrElementBindestrich();
        internal Func<ArtikelNrElement> _ArtikelNrElementPlus = () => new ArtikelNrElementPlus();
        internal Func<ArtikelNrElement> _ArtikelNrElementUnterstrich = () => new ArtikelNrElementUnterstrich();
        internal Func<ArtikelNrElement> _ArtikelNrElementPunkt = () => new ArtikelNrElementPunkt();


        private bool _ErmittelArtikelNrBestandteile() {
            var bestandteileWurdeGefunden = false;
            // Any arau_element value without a matching case is skipped silently but still counts
            // as found. Several rows of the same element create several objects, and
            // ArtikelNrEnthaelt keeps only the first one.
            foreach (var arau in _Aufbau.Where(x => x.arau_spalte == 1)) {
                _FuegeArtNrBestandteilHinzu(arau);
                bestandteileWurdeGefunden = true;
            }
            return bestandteileWurdeGefunden;
        }

        private void _FuegeArtNrBestandteilHinzu(Arau arau) {
            switch (arau.arau_element) {
                case (byte)ArtikelNrBestandteilTyp.Farbe:
                    _ErstellenElemetInfos(_ArtikelNrElementFarbe());
                    break;
                case (byte)ArtikelNrBestandteilTyp.Material:
                    _ErstellenElemetInfos(_ArtikelNrElementMaterial());
                    break;
                case (byte)ArtikelNrBestandteilTyp.Form:
                    _ErstellenElemetInfos(_ArtikelNrElementForm());
                    break;
                case (byte)ArtikelNrBestandteilTyp.Weite:
                    _ErstellenElemetInfos(_ArtikelNrElementWeite());
                    break;
                case (byte)ArtikelNrBestandteilTyp.Absatz:
                    _ErstellenElemetInfos(_ArtikelNrElementAbsatz());
                    break;
                case (byte)ArtikelNrBestandteilTyp.Futter:
                    _ErstellenElemetInfos(_ArtikelNrElementFutter());
                    break;
                case (byte)ArtikelNrBestandteilTyp.Sohle:
                    _ErstellenElemetInfos(_ArtikelNrElementSohle());
                    break;
                case (byte)ArtikelNrBestandteilTyp.Erlebnis:
                    _ErstellenElemetInfos(_ArtikelNrElementErlebnis());
                    break;
                case (byte)ArtikelNrBestandteilTyp.Branche:
                    _ErstellenElemetInfos(_ArtikelNrElementBranche());
                    break;
                case (byte)ArtikelNrBestandteilTyp.Fedas_Kategorie:
                    _ErstellenElemetInfos(_ArtikelNrElementFedasKategorie());
                    break;
                case (byte)ArtikelNrBestandteilTyp.Fedas_Erlebnisbereich:
                    _ErstellenElemetInfos(_ArtikelNrElementFedasErlebnisbereich());
                    break;
                case (byte)ArtikelNrBestandteilTyp.Fedas_Hauptgruppe:
                    _ErstellenElemetInfos(_ArtikelNrElementFedasHauptgruppe());
                    break;
                case (byte)ArtikelNrBestandteilTyp.Fedas_Untergruppe:
                    _ErstellenElemetInfos(_ArtikelNrElementFedasUntergruppe());
                    break;
                case (byte)ArtikelNrBestandteilTyp.Saison:
                    _ErstellenElemetInfos(_ArtikelNrElementSaison());
                    break;
                case (byte)ArtikelNrBestandteilTyp.Jahreskennzeichen:
                    _ErstellenElemetInfos(_ArtikelNrElementJahreskennzeichen());
                    break;
                case (byte)ArtikelNrBestandteilTyp.Warengruppe:
                    _ErstellenElemetInfos(_ArtikelNrElementWarengruppen());
                    break;
                case (byte)ArtikelNrBestandteilTyp.Laufende_Nr:
                    _ErstellenElemetInfos(_ArtikelNrElementLaufendenNr());
                    break;
                case (byte)ArtikelNrBestandteilTyp.Bindestrich:
                    _ErstellenElemetInfos(_ArtikelNrElementBindestrich());
                    break;
                case (byte)ArtikelNrBestandteilTyp.Plus:
                    _ErstellenElemetInfos(_ArtikelNrElementPlus());
                    break;
                case (byte)ArtikelNrBestandteilTyp.Unterstrich:
                    _ErstellenElemetInfos(_ArtikelNrElementUnterstrich());
                    break;
                case (byte)ArtikelNrBestandteilTyp.Punkt:
                    _ErstellenElemetInfos(_ArtikelNrElementPunkt());
                    break;
            }
        }

        /// <summary>
        /// Start position and width come from all rows of the element's type in every column. For
        /// example, Farbe rows at positions 5, 6 and 7 give StartPos 5 and AnzahlStellen 3.
        /// </summary>
        private void _ErstellenElemetInfos(IArtikelNrElement element) {
            element.StartPos = _Aufbau.Where(x => x.arau_element == (byte)element.Typ).Min(y => y.arau_position);
            element.AnzahlStellen = (byte)_Aufbau.Count(x => x.arau_element == (byte)element.Typ);
            this.ArtikelNrEnthaelt.FuegeHinzu(element);
        }

        #endregion
    }
}
