/*
 * Sends article label data to a station. Aktualisiere checks the inputs and resolves the
 * credentials once. Then, for each article that has a barcode, it builds a JSON-like text by hand,
 * wraps it into a saveproducts call and posts it through the base class. _Etikettendaten and
 * _AufrufBasis carry each article's text to the _ErstelleAufruf override, so they must be set
 * before it runs. Errors from all articles collect in the shared _Fehler, and one failing article
 * does not stop the rest.
 */
using ElvoNex.GlobaleDefinitionen;
using ElvoNex.Tools;
using GlobaleDefinitionen;
using Implementationen;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ElvoNex.Implementationen
{
    public class EpArtikelAktualisierer : EpAufruferBasis, IEpArtikelAktualisierer
    {
        private const string _Anfang = "[{";
        private const string _Ende = "}]";
        private const string _CompanyId = "1";

        private readonly NumberFormatInfo _NumberFormatInfo;

        private IEnumerable<EpEtikettendaten> _ArtikelListe;

        private string _Etikettendaten;

        private string _AufrufBasis;

        public EpArtikelAktualisierer() 
            : this(new OptiImplementation(), new RestWrapper(), new JsonSerialisierer())
        {
        }

        public EpArtikelAktualisierer(IOptiService optiService, IRestWrapper restWrapper, IJsonSerialisierer jsonSerialisierer)
            : base(optiService, restWrapper, jsonSerialisierer)
        {
            // A fixed "." separator writes a price as 19.99 in every culture, never 19,99.
            _NumberFormatInfo = new NumberFormatInfo { NumberDecimalSeparator = "." };
        }

        /// <summary>
        /// _PruefeParameter resets _Fehler first, so the result holds only this run's errors. The
        /// URL is the same for all articles, so credentials are resolved once here and not per
        /// article.
        /// </summary>
        public FehlerObjekt Aktualisiere(ServerParameter serverParameter, IList<EpEtikettendaten> artikel, Epap epap)
        {
            if (!_PruefeParameter(serverParameter, artikel, epap))
            {
                return _Fehler;
            }

            if (!_ErmittleZugangsdaten())
                return _Fehler;

            _Aktuallisiere();

            return _Fehler;
        }

        private bool _PruefeParameter(ServerParameter serverParameter, IList<EpEtikettendaten> artikelliste, Epap epap)
        {
            _Initialisiere();

            if (serverParameter == null)
            {
                _Fehler.Add("ServerParameter wurden beim Aktualisieren nicht übergeben.");
                return false;
            }

            if (artikelliste == null || !artikelliste.Any())
            {
                _Fehler.Add("Artikel wurde beim Aktualisieren nicht übergeben.");
                return false;
            }

            if (epap == null || string.IsNullOrEmpty(epap.epap_adresse) || string.IsNullOrEmpty(epap.epap_benutzer) || string.IsNullOrEmpty(epap.epap_passwort))
            {
                _Fehler.Add("Zugangsdaten wurden beim Aktualisieren nicht übergeben.");
                return false;
            }

            // The inputs are stored only after all checks pass, because _Aktuallisiere and the
            // base calls read them from these fields.
            _Epap = epap;
            _ServerParameter = serverParameter;
            _ArtikelListe = artikelliste;

            return true;
        }

        private void _Aktuallisiere()
        {
            foreach (var artikel in _ArtikelListe)
            {
                // An article without a barcode is recorded as an error and skipped, and the loop
                // goes on with the next one.
                if (!_PruefeArtikel(artikel)) continue;

                _Etikettendaten = _ErstelleEtikettenDatenFuer(artikel);

                // Example: the label text [{...}] becomes [[{...}],1].
                _AufrufBasis = "[" + _Etikettendaten + ",1]";
                _ErstelleAufruf();

                // The returned success flag is ignored, so failures show up only as entries in
                // _Fehler.
                _FuehreAufrufDurch();
            }
        }

        private bool _PruefeArtikel(EpEtikettendaten artikel)
        {
            if (!string.IsNullOrEmpty(artikel.EpzaBarcodeArtikel))
                return true;

            _Fehler.Add(string.Format("Barcode des Artikels {0} wurde nicht übergeben.", artikel.Artikelnummer));
            return false;
        }

        private string _ErstelleEtikettenDatenFuer(EpEtikettendaten artikel)
        {
            var strEtDaten = string.Empty;

            // Barcode must come first because every later part begins with its own comma. For
            // example, barcode 4001, number A1 and price 19.99 give
            // [{"barcode":"4001","article_no":"A1","price":19.99,"datafields":{...}}].
            strEtDaten += _ErstelleBarcode(artikel);
            strEtDaten += _ErstelleArtikelnummer(artikel);
            strEtDaten += _ErstellePreisFuer(artikel);
            strEtDaten += _ErstelleDataFields(artikel);

            return _Anfang + strEtDaten + _Ende;
        }

        private string _ErstelleDataFields(EpEtikettendaten artikel)
        {
            var tmpDatenFelder = new List<string>();

            // Values are percent-encoded, so spaces become %20 and quotes %22 and cannot end the
            // string early. UVP is first formatted as currency in the current culture and padded
            // with leading spaces; PadLeft leaves longer text uncut.
            tmpDatenFelder.Add(_TrageWertInDieListeEin("Hersteller", System.Uri.EscapeDataString(artikel.Hersteller)));
            tmpDatenFelder.Add(_TrageWertInDieListeEin("Herstellerartikelnr", System.Uri.EscapeDataString(artikel.Herstellerartikelnr)));
            tmpDatenFelder.Add(_TrageWertInDieListeEin("Modell", System.Uri.EscapeDataString(artikel.Modell)));
            tmpDatenFelder.Add(_TrageWertInDieListeEin("Farbe", System.Uri.EscapeDataString(artikel.Farbe)));
            tmpDatenFelder.Add(_TrageWertInDieListeEin("Handelsmarke", System.Uri.EscapeDataString(artikel.Handelsmarke)));
            tmpDatenFelder.Add(_TrageWertInDieListeEin("Groesse", System.Uri.EscapeDataString(artikel.Groesse)));
            // Wert soll immer 12 Stellen haben.
            tmpDatenFelder.Add(_TrageWertInDieListeEin("UVP", System.Uri.EscapeDataString($"{artikel.VkEmpf:C2}".PadLeft(12))));

            if (!tmpDatenFelder.Any())
                return string.Empty;

            return ",\"datafields\":" + "{" + string.Join(",", tmpDatenFelder) + "}";
        }

        /// <summary>
        /// An empty or null value still yields "name":"", so each of the seven fields is always
        /// present.
        /// </summary>
        private string _TrageWertInDieListeEin(string bezeichnung, string wert)
        {
            if (string.IsNullOrEmpty(wert))
                return "\"" + bezeichnung + "\":\"\"";

            return "\"" + bezeichnung + "\":\"" + wert + "\"";
        }

        private string _ErstelleBarcode(EpEtikettendaten artikel)
        {
            return "\"barcode\":" + "\"" + artikel.EpzaBarcodeArtikel + "\"";
        }

        private string _ErstelleArtikelnummer(EpEtikettendaten artikel)
        {
            return ",\"article_no\":" + "\"" + artikel.Artikelnummer + "\"";
        }

        private string _ErstellePreisFuer(EpEtikettendaten artikel)
        {
            // A non-zero reduced price wins. For example, VkRedu 0 and VkSoll 24.9 give
            // ,"price":24.9, written unquoted as a number.
            var preis = artikel.VkRedu != 0 ? artikel.VkRedu : artikel.VkSoll;

            return ",\"price\":" + preis.ToString(_NumberFormatInfo);
        }

        protected override void _ErstelleAufruf()
        {
            // This needs _AufrufBasis set for the current article, and yields e.g.
            // 1.0.0/index.php/saveproducts/1.1.0/[[{...}],1].
            _Aufruf = string.Format(_ResBasis + "/saveproducts/1.1.0/{0}", _AufrufBasis);
        }
    }
}
