/*
 * Assigns a customer to selected dispositions by handing the chosen selections to a resolver that
 * creates or books into orders. InitialisiereDbZugriff has to run first, because it passes the
 * same database access to both the selection service and the resolver. ErstelleFuer then collects
 * the key of each position, loads the matching selections and forwards them to the resolver. The
 * resolver also gets the customer, the remark and both order flags.
 */
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class KundeEinerDispoZuordnenVerarbeiter : IKundeEinerDispoZuordnenVerarbeiter
    {
        private readonly IKundenDisposInAuftragsbestaetigungAufloeser _Aufloeser;
        private readonly IKundeEinerDispoZuordnenAuswahlService _KundeEinerDispoZuordnenAuswahlService;

        /// <summary>
        /// The resolver comes from the customer order factory, while the selection service is
        /// created directly.
        /// </summary>
        public KundeEinerDispoZuordnenVerarbeiter() : this(Fabriken.KundenbestellungFabrik().Erzeuge<IKundenDisposInAuftragsbestaetigungAufloeser>(), new KundeEinerDispoZuordnenAuswahlImplementation())
        {
        }

        public KundeEinerDispoZuordnenVerarbeiter(IKundenDisposInAuftragsbestaetigungAufloeser aufloeser, IKundeEinerDispoZuordnenAuswahlService kundeEinerDispoZuordnenAuswahlService)
        {
            _Aufloeser = aufloeser;
            _KundeEinerDispoZuordnenAuswahlService = kundeEinerDispoZuordnenAuswahlService;
        }

        public void InitialisiereDbZugriff(IDbZugriff dbzugriff)
        {
            // Both collaborators share one database access, so their work runs against the same
            // connection object.
            _KundeEinerDispoZuordnenAuswahlService.InitialisiereImplementation(dbzugriff);
            _Aufloeser.InitialisiereDbZugriff(dbzugriff);
        }

        public Ergebnis ErstelleFuer(ServerParameter serverParameter, KundeEinerDispoZuordnenUebergabeParameter uebergabeParameter)
        {
            // With neither flag set there is nothing to create or book, so success is returned
            // without any database access.
            if (!uebergabeParameter.AuftragErstellen && !uebergabeParameter.InOffenenAuftragBuchen)
            {
                return Ergebnis.Erfolg();
            }
            var auswahlen = _LadeAusgewaehlteZuordnundenFuer(serverParameter, uebergabeParameter.Positionen);

            return _Aufloeser.Erstelle(serverParameter, auswahlen, uebergabeParameter.Kunde, uebergabeParameter.Bemerkung, uebergabeParameter.AuftragErstellen, uebergabeParameter.InOffenenAuftragBuchen);
        }

        private IList<KundeEinerDispoZuordnenAuswahl> _LadeAusgewaehlteZuordnundenFuer(ServerParameter serverParameter, IEnumerable<KundeEinerDispoZuordnenPosition> positionen)
        {
            // Keys are taken in position order and duplicates are kept. A null positions sequence
            // makes Select throw ArgumentNullException.
            var keys = positionen.Select(p => p.KeyDiku).ToList();
            return _KundeEinerDispoZuordnenAuswahlService.HoleAuswahlenFuer(serverParameter, keys);
        }
    }
}
