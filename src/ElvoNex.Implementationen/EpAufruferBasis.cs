/*
 * Base for calls to a station's REST interface. Subclasses supply the call text through
 * _ErstelleAufruf, while this class builds the base URL from the Epap credentials, posts the call
 * and turns the reply into error entries. The order used by _FuehreAus is _ErmittleZugangsdaten,
 * then _ErstelleAufruf, then _FuehreAufrufDurch; each step needs fields set before it, and
 * _ServerParameter and _Epap must already be assigned. Every step reports problems by adding to
 * _Fehler, which the constructor creates and _Initialisiere renews.
 */
using ElvoNex.Tools;
using GlobaleDefinitionen;
using System;

namespace ElvoNex.Implementationen
{
    public abstract class EpAufruferBasis : IEpAufruferBasis
    {
        protected const string _ResBasis = "1.0.0/index.php/";

        protected IOptiService _OptiImplementation;
        protected IRestWrapper _RestWrapper;
        protected IJsonSerialisierer _JsonSerialisierer;

        protected ServerParameter _ServerParameter;
        protected FehlerObjekt _Fehler;

        protected string _Aufruf;
        protected string _Url;

        protected Epap _Epap;

        /// <summary>
        /// Set by _ErmittleZugangsdaten and read only by _ErstelleAdresseBasis.
        /// </summary>
        private bool _HttpsVerwenden;

        protected abstract void _ErstelleAufruf();

        public EpAufruferBasis(IOptiService optiImplementation, IRestWrapper restWrapper, IJsonSerialisierer jsonSerialisierer)
        {
            _OptiImplementation = optiImplementation;
            _RestWrapper = restWrapper;
            _JsonSerialisierer = jsonSerialisierer;

            _Initialisiere();
        }

        /// <summary>
        /// Returns _Fehler as it stands after the first step that fails.
        /// </summary>
        protected virtual FehlerObjekt _FuehreAus()
        {
            if (!_ErmittleZugangsdaten())
                return _Fehler;

            _ErstelleAufruf();

            if (!_FuehreAufrufDurch())
                return _Fehler;

            return _ErmittleErgebnis();
        }

        protected void _ErstelleAdresseBasis()
        {
            string urlPattern;

            string stationId;
            if (_HttpsVerwenden)
            {
                urlPattern = "https://{0}:{1}@{2}/";
                stationId = string.Format("{0}:40443", _Epap.epap_adresse);
            }
            else
            {
                urlPattern = "http://{0}:{1}@{2}/";
                stationId = string.Format("{0}:50443", _Epap.epap_adresse);
            }

            _Url = string.Format(urlPattern, _Epap.epap_benutzer, _Epap.epap_passwort, stationId);

            // The logged URL repeats the pattern with *** in place of the password.
            LogSchreiber.SchreibeLogEintrag(LogLevel.Debug, "URL: " + string.Format(urlPattern, _Epap.epap_benutzer, "***", stationId), _ServerParameter.UserId, "IPOS");
        }

        protected void _Initialisiere()
        {
            _Fehler = new FehlerObjekt();
        }

        protected bool _ErmittleZugangsdaten()
        {
            try
            {
                // Option 5063 defaults to false. Any exception from reading it or from building
                // the URL is logged, added to _Fehler and turned into false.
                _HttpsVerwenden = _OptiImplementation.HoleBoolWertMitDefault(_ServerParameter, 5063, false);
                _ErstelleAdresseBasis();

                return true;
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, "EpAufruferBasis", "IPOS");
                _Fehler.Add(new Fehler { Fehlermeldung = ex.ToString() });
                return false;
            }
        }

        protected string _ErmittleHexadezimaleDarstellung(string etikettenId)
        {
            // int.Parse throws on text that is not a whole number. For example, "255" gives "FF"
            // in upper case.
            var etId = int.Parse(etikettenId);
            var hexEtId = etId.ToString("X");

            return hexEtId;
        }

        protected FehlerObjekt _ErmittleErgebnis()
        {
            return _Fehler;
        }

        protected virtual bool _FuehreAufrufDurch()
        {
            try
            {
                _RestWrapper.SetzeUrl(_Url);
                _RestWrapper.SetzeBenutzer(_Epap.epap_benutzer, _Epap.epap_passwort);
                _RestWrapper.InitialisiereRestClient();
                _RestWrapper.InitialisiereRestRequest();

                var fehlerObjekt = _FuehreRestAus();
                // POST errors are merged, but the reply is still evaluated so its own errors are
                // added as well.
                if (fehlerObjekt.HatFehler())
                    _Fehler.AddRange(fehlerObjekt);

                return _WertenAntwortAus();
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, "EpAufruferBasis", "IPOS");
                _Fehler.Add(new Fehler { Fehlermeldung = ex.ToString() });
                return false;
            }
        }

        /// <summary>
        /// Wertet aus, ob ein Fehler eingetreten ist, und fügt diesen gegebenenfalls dem Fehlerobjekt hinzu.
        /// </summary>
        protected virtual bool _WertenAntwortAus()
        {
            var ergebnis = _WertErgebnisAus(_RestWrapper.Antwort);

            // This check must come before the fields are read, because a failed deserialization
            // returns an empty FbapiErgebnis after adding its error. It covers all of _Fehler, so
            // errors recorded earlier in the same run also make this return false.
            if (_Fehler.HatFehler())
                return false;

            // Only code "0" with value "true" counts as success. Code "0" with another value
            // returns false without adding an error.
            var erfolgreich = ergebnis.code.Equals("0") && ergebnis.value.Equals("true");

            if (!ergebnis.code.Equals("0"))
                _Fehler.Add(new Fehler { Fehlermeldung = string.Format("Fehler beim EpZuordnen: {0} ", ergebnis) });

            return erfolgreich;
        }

        protected virtual FehlerObjekt _FuehreRestAus()
        {
            LogSchreiber.SchreibeLogEintrag(LogLevel.Debug, "_Rest-Aufruf: " + _Aufruf, _ServerParameter.UserId, "IPOS");

            // This posts _Aufruf after _FuehreAufrufDurch has set the URL and prepared the client
            // and request.
            var fehlerobjekt = _RestWrapper.FuehrePostAus(_Aufruf);

            var response = _RestWrapper._Response;
            LogSchreiber.SchreibeLogEintrag(LogLevel.Debug, "IRestResponse.StatusCode: " + response.StatusCode ?? "null...", _ServerParameter.UserId, "IPOS");
            LogSchreiber.SchreibeLogEintrag(LogLevel.Debug, "IRestResponse.StatusCode: " + response.StatusDescription ?? "null...", _ServerParameter.UserId, "IPOS");

            return LogSchreiber.SchreibeLogEintragUndGebeFehlerObjektZurueck(_ServerParameter, fehlerobjekt);
        }

        protected FbapiErgebnis _WertErgebnisAus(string ergebnis)
        {
            if (string.IsNullOrWhiteSpace(ergebnis))
            {
                LogSchreiber.SchreibeLogEintrag(LogLevel.Debug, "_WertErgebnisAus() Ergebnis ist leer!", _ServerParameter.UserId, "IPOS");
                // An empty or whitespace reply is treated as success.
                return new FbapiErgebnis { code = "0", value = "true" };
            }
            else
                LogSchreiber.SchreibeLogEintrag(LogLevel.Debug, "_WertErgebnisAus() Ergebnis: " + ergebnis, _ServerParameter.UserId, "IPOS");

            try
            {
                return _JsonSerialisierer.DeSerialisiere<FbapiErgebnis>(ergebnis);
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, "EpAufruferBasis", "IPOS");
                _Fehler.Add(new Fehler { Fehlermeldung = ex.ToString() });
                return new FbapiErgebnis();
            }
        }
    }
}
