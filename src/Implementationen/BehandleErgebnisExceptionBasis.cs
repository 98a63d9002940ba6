/*
 * Shared exception handling for services that return Ergebnis. The exception is logged under the
 * caller's UserId (empty without a parameter) with the tag "IPOS", and a failed result is
 * returned.
 */
using System;
using ElvoNex;
using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>Basis der Dienste, die ein Ergebnis liefern: eine Ausnahme wird geloggt und zum Fehlschlag.</summary>
    public abstract class BehandleErgebnisExceptionBasis
    {
        protected Ergebnis _BehandleException(ServerParameter serverParameter, Exception exception)
        {
            LogSchreiber.SchreibeException(exception, serverParameter == null ? string.Empty : serverParameter.UserId, "IPOS");
            return Ergebnis.Fehlschlag(exception.Message);
        }

        /// <summary>
        /// Unlike _BehandleException, which passes only the message, this passes the whole
        /// exception into the typed failure.
        /// </summary>
        protected Ergebnis<T> _BehandleTypedException<T>(ServerParameter serverParameter, Exception exception)
        {
            LogSchreiber.SchreibeException(exception, serverParameter == null ? string.Empty : serverParameter.UserId, "IPOS");
            return Ergebnis<T>.Fehlschlag(exception);
        }
    }
}
