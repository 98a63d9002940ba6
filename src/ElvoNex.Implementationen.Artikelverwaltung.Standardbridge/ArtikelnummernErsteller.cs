/*
 * Issues article numbers that are not yet in use. On its first call, Erstelle loads the article
 * numbers already in use, a resource manager and a number manager, and reads the position and
 * width of the running-number segment. Each call then builds an article from the parameters and
 * lets the manager derive a number. It checks that number against the master-data number, then
 * changes the running-number segment until the result is not in the used set. The accepted number
 * is added to that set, so later calls on the same instance see it too.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Extensions;
using Implementationen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    public class ArtikelnummernErsteller : IArtikelnummernErsteller
    {
        private readonly IAgruService _AgruService;
        private readonly IArtikelnummerVerwalterErzeuger _ArtikelnummerVerwalterErzeuger;
        private IArtikelnummerVerwalter _ArtikelnummerVerwalter;
        private Resourcen.IWinWaResourcenManager _ResourcenManager;
        /// <summary>
        /// Cache of every number already in use, filled once from the service and extended by each
        /// Erstelle; a HashSet drops duplicate entries from the loaded list.
        /// </summary>
        private HashSet<string> _ListeVerwendeteArtikelnummern;
        private int _LaufendeNummerStartIndex;
        private int _LaufendeNummerLaenge;
        private int _MaxAnzahlLaufendeNummern;
        private bool _IstInitialisiert;

        public ArtikelnummernErsteller()
            : this(new AgruImplementation(), new ArtikelnummerVerwalterErzeuger())
        {
        }

        public ArtikelnummernErsteller(IAgruService agruService, IArtikelnummerVerwalterErzeuger artikelnummerVerwalterErzeuger)
        {
            _AgruService = agruService;
            _ArtikelnummerVerwalterErzeuger = artikelnummerVerwalterErzeuger;
        }

        /// <summary>
        /// The set is created only during initialisation, so this must be called after at least one
        /// Erstelle on the instance.
        /// </summary>
        public void FuegeArtikelnummerDerListeVerwendeteArtikelnummernHinzu(string artikelnummer)
        {
            if (!_ListeVerwendeteArtikelnummern.Contains(artikelnummer))
            {
                _ListeVerwendeteArtikelnummern.Add(artikelnummer);
            }
        }

        public string Erstelle(ServerParameter serverParameter, BrieArtikelErzeugerParameter brieArtikelErzeugerParameter)
        {
            // Runs only once per instance; later calls reuse the language, used set and segment
            // layout taken from the first call's server parameters.
            _Initialisiere(serverParameter);
            var artikel = _ErstelleArtikelAusBrieArtikelErzeugerParameter(serverParameter, brieArtikelErzeugerParameter);
            var artikelnummer = _ArtikelnummerVerwalter.ErmittleArtikelnummer(serverParameter, artikel, true);
            // Validation happens before the running number is changed, so a mismatch with the
            // master data stops the call before a free number is searched.
            _PruefeArtikelnummern(artikel.Grunddaten.agru_anr, artikelnummer);
            artikelnummer = _ErmittleArtikelnummerAnhandLaufenderNummer(serverParameter, artikelnummer, artikel);
            _ListeVerwendeteArtikelnummern.Add(artikelnummer);

            return artikelnummer;
        }

        /// <summary>
        /// Replaces the running-number segment with a "{0}" placeholder, then counts up from 1
        /// until the formatted number is unused. Example: width 2, start index 2, "AB07CD" in use
        /// gives template "AB{0}CD" and tries "AB01CD", then "AB02CD", and so on. If the incoming
        /// number is already free, it is returned unchanged.
        /// </summary>
        private string _ErmittleArtikelnummerAnhandLaufenderNummer(ServerParameter serverParameter, string artikelnummer, Artikel artikel)
        {
            var anzahl = 0;
            var artikelnummerOhneLaufendeNummer = _EntferneLaufendeNummerAusArtikelnummer(artikelnummer);
            artikelnummerOhneLaufendeNummer = artikelnummerOhneLaufendeNummer.FuegeTextEinAbStelle(_LaufendeNummerStartIndex, "{0}");

            while (_ListeVerwendeteArtikelnummern.Contains(artikelnummer))
            {
                anzahl++;
                // The counter never goes past the largest value that fits the segment width; one
                // more used number throws instead of widening the segment.
                if (anzahl > _MaxAnzahlLaufendeNummern)
                {
                    throw new Exception(_ResourcenManager["DieMaximaleLaufendeNummerWurdeErreicht"]);
                }

                var laufendeNummer = anzahl.ToString(CultureInfo.InvariantCulture).PadLeft(_LaufendeNummerLaenge, '0');
                artikelnummer = string.Format(artikelnummerOhneLaufendeNummer, laufendeNummer);
            }

            return artikelnummer;
        }

        /// <summary>
        /// An empty number or one containing a space is always rejected. A blank master-data number
        /// skips the comparison. Otherwise the two numbers must match once their running-number
        /// segments are removed.
        /// </summary>
        private void _PruefeArtikelnummern(string brieAnr, string artikelnummer)
        {
            if (string.IsNullOrEmpty(artikelnummer) || artikelnummer.Contains(" "))
            {
                throw new Exception(string.Format(_ResourcenManager["DieNeuVergebeneArtikelnummerXIstNichtKorrekt"], artikelnummer));
            }

            if (string.IsNullOrWhiteSpace(brieAnr))
            {
                return;
            }

            if (!_SindDieArtikelnummernOhneLaufendeNummerIdentisch(brieAnr, artikelnummer))
            {
                throw new Exception(string.Format(_ResourcenManager["DieArtikelnummerXStimmtNichtMitDenStammdatenUeberein"], brieAnr));
            }
        }

        private void _Initialisiere(ServerParameter serverParameter)
        {
            if (_IstInitialisiert)
            {
                return;
            }

            // The flag is set before the setup work runs, so a later call returns here even if an
            // earlier setup threw.
            _IstInitialisiert = true;
            _ResourcenManager = new Resourcen.WinWaResourcenManager();
            _ResourcenManager.SetzeKulturAusSprache(serverParameter.Sprache);
            _ErmittleVerwendeteArtikelnummern(serverParameter);
            _ArtikelnummerVerwalter = _ArtikelnummerVerwalterErzeuger.Erzeuge(serverParameter);
            if (_ArtikelnummerVerwalter == null)
            {
                throw new ErgebnisUnerwarteterFehler("Fehler beim Erzeugen des ArtikelnummerVerwalters.");
            }

            // One is subtracted so the value can serve as the zero-based index for the string
            // helpers that cut and insert the segment.
            _LaufendeNummerStartIndex = _ArtikelnummerVerwalter.ErmittleStartPositionVon(Artikeleigenschaft.Eigenschaft200) - 1;
            _LaufendeNummerLaenge = _ArtikelnummerVerwalter.ErmittleEigenschaftsbreiteFuer(Artikeleigenschaft.Eigenschaft200);
            // Builds 10 to the power of the width, minus one. Example: width 3 pads "1" to "1000",
            // giving 999; width 0 gives "1" and so a maximum of 0.
            _MaxAnzahlLaufendeNummern = TypCaster.CastStringToT1<int>("1".PadRight(_LaufendeNummerLaenge + 1, '0')) - 1;
        }

        /// <summary>
        /// Compares the numbers without their running-number segment, so variants that differ only
        /// in that segment count as identical.
        /// </summary>
        private bool _SindDieArtikelnummernOhneLaufendeNummerIdentisch(string brieAnr, string artikelnummer)
        {
            var brieAnrOhneLaufendeNummer = _EntferneLaufendeNummerAusArtikelnummer(brieAnr);
            var artikelnummerOhneLaufendeNummer = _EntferneLaufendeNummerAusArtikelnummer(artikelnummer);

            return brieAnrOhneLaufendeNummer == artikelnummerOhneLaufendeNummer;
        }

        private string _EntferneLaufendeNummerAusArtikelnummer(string artikelnummer)
        {
            return artikelnummer.EntferneZeichenAbStelle(_LaufendeNummerStartIndex, _LaufendeNummerLaenge);
        }
        private void _ErmittleVerwendeteArtikelnummern(ServerParameter serverParameter)
        {
            if (_ListeVerwendeteArtikelnummern == null)
            {
                _ListeVerwendeteArtikelnummern = new HashSet<string>(_AgruService.ErmittleVerwendeteArtikelnummern(serverParameter));
            }
        }

        private Artikel _ErstelleArtikelAusBrieArtikelErzeugerParameter(ServerParameter serverParameter, BrieArtikelErzeugerParameter brieArtikelErzeugerParameter)
        {
            return new Artikeldaten()
            {
                Grunddaten = brieArtikelErzeugerParameter.Agru,
                Ausfuehrung = brieArtikelErzeugerParameter.Aaus,
                Attribute = brieArtikelErzeugerParameter.Attr,
                AeanGroessenListe = brieArtikelErzeugerParameter.ListeAean,
            };
        }
    }
}
