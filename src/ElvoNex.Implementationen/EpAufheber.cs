/*
 * Unbinds an electronic label through the shared base-class call machinery. Trenne first validates
 * its inputs, and the first failed check adds a message to _Fehler and returns it without making a
 * call. When every check passes, the inputs are copied into fields, and _FuehreAus from the base
 * class runs. The _ErstelleAufruf override builds the request path from the stored label id.
 */
using ElvoNex.Tools;
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen
{
    public class EpAufheber : EpAufruferBasis, IEpAufheber
    {
        private string _EtikettenId;
        /// <summary>
        /// This is set to the label id unchanged; it is the value written into the request path.
        /// </summary>
        private string _EtikettenIdHex;


        public EpAufheber() : this(new OptiImplementation(), new RestWrapper(), new JsonSerialisierer()) { }

        public EpAufheber(IOptiService optiImplementation, IRestWrapper restWrapper, IJsonSerialisierer jsonSerialisierer) : base(optiImplementation, restWrapper, jsonSerialisierer) { }


        public FehlerObjekt Trenne(ServerParameter serverParameter, string etikettenId, Epap epap)
        {
            // No fields are changed when validation fails, so _Fehler carries the only result.
            if (!_PruefeParameter(serverParameter, etikettenId, epap))
            {
                return _Fehler;
            }
            return _FuehreAus();
        }

        protected override void _ErstelleAufruf()
        {
            // For a label id ABC the path is 1.0.0/index.php//smartesl.bind/1.1.0/["ABC",0]; the
            // bind endpoint is called with 0 where EpZuordner passes an EAN.
            _Aufruf = string.Format("1.0.0/index.php//smartesl.bind/1.1.0/[\"{0}\",0]", _EtikettenIdHex);
        }

        private bool _PruefeParameter(ServerParameter serverParameter, string etikettenId, Epap epap)
        {
            if (serverParameter == null)
            {
                _Fehler.Add("Die ServerParameter wurden bei Trenne nicht übergeben.");
                return false;
            }
            if (string.IsNullOrWhiteSpace(etikettenId))
            {
                _Fehler.Add("Die EtikettenId wurde bei Trenne nicht übergeben.");
                return false;
            }
            // Address, user and password must all be non-empty. These use IsNullOrEmpty, so
            // whitespace-only values pass here, unlike the label id check.
            if (epap == null || string.IsNullOrEmpty(epap.epap_adresse) ||
                string.IsNullOrEmpty(epap.epap_benutzer) ||
                string.IsNullOrEmpty(epap.epap_passwort))
            {
                _Fehler.Add("Die Zugangsdaten wurden bei Trenne nicht übergeben.");
                return false;
            }

            // The fields are set only after every check has passed.
            _UebernehmeParameter(serverParameter, etikettenId, epap);
            return true;
        }

        private void _UebernehmeParameter(ServerParameter serverParameter, string etikettenId, Epap epap)
        {
            _ServerParameter = serverParameter;
            _EtikettenId = etikettenId;
            _EtikettenIdHex = _EtikettenId;
            _Epap = epap;
        }

    }
}
