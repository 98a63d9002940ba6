using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>
    /// Macht aus den Kundenzuordnungen offener Dispos eine Auftragsbestaetigung des Kunden: je Filiale ein Kundenbestellungsbon
    /// (kabt, BonArten.Kundenbestellung) mit einer Position je Zuordnung (kabp, BonPositionsarten.Kundenbestellung).
    /// Mit inOffenenAuftragBuchen kommen die Positionen in den offenen Kundenauftrag der Filiale, sonst (oder wenn keiner offen ist
    /// und auftragErstellen gilt) in einen neuen.
    /// </summary>
    public class KundenDisposInAuftragsbestaetigungAufloeser : IKundenDisposInAuftragsbestaetigungAufloeser
    {
        private readonly IKundenauftragMapper _Mapper;

        public KundenDisposInAuftragsbestaetigungAufloeser() : this(new KundenauftragMapper())
        {
        }

        public KundenDisposInAuftragsbestaetigungAufloeser(IKundenauftragMapper mapper)
        {
            _Mapper = mapper;
        }

        public void InitialisiereDbZugriff(IDbZugriff dbzugriff)
        {
            _Mapper.InitialisiereMapper(dbzugriff);
        }

        public Ergebnis Erstelle(ServerParameter serverParameter, IList<KundeEinerDispoZuordnenAuswahl> auswahlen, KundSuche kunde, string bemerkung, bool auftragErstellen, bool inOffenenAuftragBuchen)
        {
            // One order and one set of positions per filiale. A failure for a later filiale
            // returns early. Positions already written for earlier filialen are not undone here.
            // An empty selection returns success without writing anything.
            foreach (var filiale in auswahlen.GroupBy(x => x.diku_key_fili))
            {
                // Without inOffenenAuftragBuchen no lookup is made, so bonnr stays null. The call
                // then either creates a new order or fails when auftragErstellen is false.
                int? bonnr = inOffenenAuftragBuchen ? _Mapper.HoleOffenenKundenauftrag(serverParameter, filiale.Key, kunde.kund_key_kund, (short)BonArten.Kundenbestellung) : null;
                if (bonnr == null && !auftragErstellen)
                {
                    return Ergebnis.Fehlschlag(ElvoNex.Resourcen.StaticsResourcen.Resourcen["KeinOffenerKundenauftrag"]);
                }
                if (bonnr == null)
                {
                    bonnr = _Mapper.ErzeugeKundenauftrag(serverParameter, filiale.Key, kunde.kund_key_kund, (short)BonArten.Kundenbestellung);
                }
                _Mapper.SchreibePositionen(serverParameter, filiale.Key, bonnr.Value, filiale.ToList(), bemerkung, (short)BonPositionsarten.Kundenbestellung);
            }
            return Ergebnis.Erfolg();
        }
    }
}
