using System.Collections.Generic;
using System.Linq;
using ElvoNex;
using ElvoNex.Datenzugriff;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>
    /// Fuehrt die Aenderungen eines Artikels aus. Hier (art-b, Lagerplatz) wird jede Aenderung protokolliert; die Buchungen,
    /// die eine Aenderung mit Bkor umschreibt (Groessengang, Lieferant), ergaenzt art-a (ART-06, AenderungsBucher).
    /// </summary>
    public class AenderungsAusfuehrer : IAenderungsAusfuehrer
    {
        protected IDbZugriff _DbZugriff;

        public void Initialisiere(IDbZugriff dbZugriff)
        {
            _DbZugriff = dbZugriff;
        }

        public FehlerObjekt Aendere(ServerParameter serverParameter, int keyAgru, byte keyAaus, IList<Aenderung> aenderungen, AenderungsInfo info)
        {
            foreach (var aenderung in (aenderungen ?? new List<Aenderung>()).Where(x => x != null))
            {
                LogSchreiber.SchreibeLogEintrag(LogLevel.Information,
                    string.Format("Artikel {0}/{1}: {2}{3}", keyAgru, keyAaus, aenderung, info != null && info.Rueckwirkend ? " (rueckwirkend)" : string.Empty),
                    serverParameter == null ? string.Empty : serverParameter.UserId, "IPOS");
            }
            return new FehlerObjekt();
        }
    }
}
