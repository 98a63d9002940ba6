/*
 * Treats the laufendeNummer part as a slice of the article number text, starting at the zero-based
 * Startindex and Laenge characters long. Setze records that slice as an EigenschaftsInformation.
 * Ermittle keeps a number already set on the article or else extracts a numeric slice, then
 * left-pads the result with zeros and writes it into artikel.Lfdnr.
 */
using System;
using ElvoNex.Implementationen.Artikelverwaltung;
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public class ArtikelnummerBestandteilLfdNr : IArtikelnummerBestandteil
    {
        /// <summary>
        /// This field keeps its value between calls. When Ermittle gets a null article it is not
        /// reset, so the last value is padded again.
        /// </summary>
        private String _LfdNr = String.Empty;
        private String _Artikelnummer;

        public Artikeleigenschaft Artikeleigenschaft { get; set; }

        public Int32 Startindex { get; set; }

        public Int32 Laenge { get; set; }

        public Boolean StartwertIstNull { get; set; }

        public void Setze(ServerParameter parameter, ArtikelnummerInformation artikelnummerInformation)
        {
            _Artikelnummer = artikelnummerInformation.Artikelnummer;
            // Reads fewer than Laenge characters when the number ends early, measured against the
            // _Artikelnummer stored just above.
            String lfdnr = _Artikelnummer.Substring(Startindex, _ErmittleLaengeDerLfdNr(_Artikelnummer.Length));
            artikelnummerInformation.EigenschaftsInformationen.Add(new EigenschaftsInformation()
            {
                Artikeleigenschaft = Artikeleigenschaft.laufendeNummer,
                ArtikeleigenschaftAlsByte = (byte)Artikeleigenschaft.laufendeNummer,
                Bezeichnung = "LaufendeNummer",
                Wert = lfdnr
            }); 
        }

        public Ergebnis<String> Ermittle(ServerParameter parameter, Artikel artikel)
        {
            if (artikel != null)
                _LfdNr = artikel.Lfdnr;
            
            if (artikel == null || _IstUngueltig(artikel))
                return Ergebnis<String>.Erfolg(_FuelleDieLfdNrMitNullenAuf(artikel));

            _Artikelnummer = artikel.Grunddaten.agru_anr;

            // A number shorter than Startindex holds no laufendeNummer, and a value already
            // entered on the article takes precedence over the number text.
            if (_FehltDieLfdNr() || _LfdnrWurdeEingegeben())
                return Ergebnis<String>.Erfolg(_FuelleDieLfdNrMitNullenAuf(artikel));
            
            _ErmittleLfdNr();
            return Ergebnis<String>.Erfolg(_FuelleDieLfdNrMitNullenAuf(artikel));
        }

        private bool _LfdnrWurdeEingegeben()
        {
            return !String.IsNullOrEmpty(_LfdNr);
        }

        private Boolean _IstUngueltig(Artikel artikel)
        {
            return artikel == null || artikel.Grunddaten == null || artikel.Grunddaten.agru_anr == null;
        }

        private Boolean _FehltDieLfdNr()
        {
            return _Artikelnummer.Length < Startindex;
        }

        private void _ErmittleLfdNr()
        {
            _LfdNr = _Artikelnummer.Substring(Startindex, _ErmittleLaengeDerLfdNr(_Artikelnummer.Length));

            // A non-numeric slice is dropped, so the padding step falls back to its start value.
            if (!_IstDieLfdNrNumerisch())
                _LfdNr = String.Empty;
        }

        private Int32 _ErmittleLaengeDerLfdNr(Int32 artikelnummerGesamtlaenge)
        {
            // Example: a 10-character number with Startindex 8 and Laenge 4 gives 10 - 8 = 2
            // characters.
            Int32 hilfslaenge = Laenge;
            if (_IstDieLaufendenummerZuKurz())
                hilfslaenge = artikelnummerGesamtlaenge - Startindex;
            return hilfslaenge;
        }

        private String _FuelleDieLfdNrMitNullenAuf(Artikel artikel)
        {
            // With Laenge 4, an empty or zero value gives 0001 and 7 gives 0007. A value longer
            // than Laenge is not shortened.
            String ergebnis = _LfdNrIstLeer() ? "1".PadLeft(Laenge, '0') : _LfdNr.Trim().PadLeft(Laenge, '0');
            if (artikel != null)
            {
                artikel.Lfdnr = ergebnis;
            }
            return ergebnis;
        }

        private Boolean _LfdNrIstLeer()
        {
            // When StartwertIstNull is set, no value counts as empty, so an empty value pads to
            // all zeros, for example 0000 for Laenge 4.
            if (StartwertIstNull)
            {
                return false;
            }
            if (!String.IsNullOrWhiteSpace(_LfdNr))
            {
                // Int32.Parse throws on a non-numeric value, such as one entered on the article.
                return Int32.Parse(_LfdNr.Trim()).Equals(0);
            }
            return true;
        }

        private Boolean _IstDieLaufendenummerZuKurz()
        {
            return _Artikelnummer.Length < Startindex + Laenge;
        }

        private Boolean _IstDieLfdNrNumerisch()
        {
            Int32 testergebnis;
            return Int32.TryParse(_LfdNr, out testergebnis);
        }
    }
}
