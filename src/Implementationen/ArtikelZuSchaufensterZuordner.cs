/*
 * Asks ISarzZuordnungsService to assign articles to the shop window and only logs the outcome. A
 * result with errors is logged at level Fehler, and an exception from the service is logged and
 * swallowed. Nothing is returned, so callers cannot see whether the assignment worked. Only a null
 * parameter escapes, as ArgumentNullException, because it is checked before the try block.
 */
using ElvoNex;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Fabriken;
using ElvoNex.GlobaleDefinitionen.Edi.Interfaces;

namespace Implementationen
{
    public class ArtikelZuSchaufensterZuordner : IArtikelZuSchaufensterZuordner
    {
        #region Felder

        private readonly ISarzZuordnungsService _SarzZuordnungsService;

        #endregion

        #region Konstruktor

        /// <summary>
        /// The default constructor resolves the service through WebServiceFabrik.
        /// </summary>
        public ArtikelZuSchaufensterZuordner() : this(WebServiceFabrik.Invoke().Erzeuge<ISarzZuordnungsService>())
        {
        }

        public ArtikelZuSchaufensterZuordner(ISarzZuordnungsService sarzZuordnungsMapper)
        {
            _SarzZuordnungsService = sarzZuordnungsMapper;
        }

        #endregion

        #region Implementation of IArtikelZuSchaufensterZuordner

        public void OrdneArtikelDemSchaufensterZu(ServerParameter serverParameter)
        {
            // This check sits outside the try, so a null argument is thrown to the caller instead
            // of being logged, which the catch could not do anyway since it reads
            // serverParameter.UserId.
            _PruefeParameter(serverParameter);

            try
            {
                FehlerObjekt ergebnis = _SarzZuordnungsService.OrdneZu(serverParameter);
                if (ergebnis.HatFehler())
                {
                    // The log entry holds the error object's text and is tagged only with the
                    // class name.
                    LogSchreiber.SchreibeLogEintrag(LogLevel.Fehler, ergebnis.ToString(), serverParameter.UserId, nameof(ArtikelZuSchaufensterZuordner));
                }
            }
            catch (System.Exception ex)
            {
                LogSchreiber.SchreibeException(ex, serverParameter.UserId, nameof(ArtikelZuSchaufensterZuordner));
            }
        }

        private void _PruefeParameter(ServerParameter serverParameter)
        {
            if (serverParameter == null)
            {
                throw new System.ArgumentNullException(nameof(serverParameter));
            }
        }

        #endregion
    }
}
