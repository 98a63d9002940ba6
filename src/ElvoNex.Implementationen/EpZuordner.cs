/*
 * Binds an electronic label to an article EAN through the shared base-class call machinery.
 * Verbinde validates the server parameters, the label id, the EAN and the Epap credentials in that
 * order. The first failure adds a message to _Fehler and returns it without any call. On success
 * the inputs go into fields, and the base class's _FuehreAus runs. The _ErstelleAufruf override
 * formats those fields into the request path.
 */
using ElvoNex.Tools;
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen
{
    public class EpZuordner : EpAufruferBasis, IEpZuordner
    {
        private string _EtikettenId;
        private string _EtikettenIdHex;
        /// <summary>
        /// Holds the article EAN placed in the request path by _ErstelleAufruf.
        /// </summary>
        private string _Ean;

        public EpZuordner() : this(new OptiImplementation(), new RestWrapper(), new JsonSerialisierer()) { }

        public EpZuordner(IOptiService optiImplementation, IRestWrapper restWrapper, IJsonSerialisierer jsonSerialisierer) : base(optiImplementation, restWrapper, jsonSerialisierer) { }


        public FehlerObjekt Verbinde(ServerParameter serverParameter, string etikettenId, string ean, Epap epap)
        {
            if (!_PruefeParameter(serverParameter, etikettenId, ean, epap))
            {
                return _Fehler;
            }
            return _FuehreAus();
        }

        private bool _PruefeParameter(ServerParameter serverParameter, string etikettenId, string ean, Epap epap)
        {
            if (serverParameter == null)
            {
                _Fehler.Add("Die ServerParameter wurden bei Verbinde nicht übergeben.");
                return false;
            }
            if (string.IsNullOrWhiteSpace(etikettenId))
            {
                _Fehler.Add("Die EtikettenId wurde bei Verbinde nicht übergeben.");
                return false;
            }
            // Label id and EAN are rejected when null, empty or whitespace-only.
            if (string.IsNullOrWhiteSpace(ean))
            {
                _Fehler.Add("Die ArtikelEan wurde bei Verbinde nicht übergeben.");
                return false;
            }
            // Credential fields are checked with IsNullOrEmpty, so values containing only
            // whitespace are accepted.
            if (epap == null || string.IsNullOrEmpty(epap.epap_adresse) || 
                string.IsNullOrEmpty(epap.epap_benutzer) || 
                string.IsNullOrEmpty(epap.epap_passwort))
            {
                _Fehler.Add("Die Zugangsdaten wurden bei Verbinde nicht übergeben.");
                return false;
            }

            // The fields are written only when all four checks pass, so a rejected call leaves the
            // previous values in place.
            _UebernehmeParameter(serverParameter, etikettenId, ean, epap);
            return true;
        }

        private void _UebernehmeParameter(ServerParameter serverParameter, string etikettenId, string ean, Epap epap)
        {
            _ServerParameter = serverParameter;
            _EtikettenId = etikettenId;
            // The hex field simply copies the label id; no conversion takes place.
            _EtikettenIdHex = _EtikettenId;
            _Ean = ean;
            _Epap = epap;
        }

        protected override void _ErstelleAufruf()
        {
            // A label ABC with EAN 4001234567890 gives
            // 1.0.0/index.php//smartesl.bind/1.1.0/["ABC","4001234567890",false,0,0].
            _Aufruf = string.Format("1.0.0/index.php//smartesl.bind/1.1.0/[\"{0}\",\"{1}\",false,0,0]", _EtikettenIdHex, _Ean);
        }

    }
}
