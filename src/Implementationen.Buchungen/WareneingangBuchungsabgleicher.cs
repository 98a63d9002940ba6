using System.Linq;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Buchungen;
using Implementationen;
using Interfaces;

namespace Implementationen.Buchungen
{
    /// <summary>
    /// Gleicht einen Wareneingang mit den offenen Dispos ab: eine Position ohne Auftrag (BestNr 0) bekommt den Auftrag
    /// (BestNr, LfdNr, Bestellfiliale) der ersten Dispo derselben Filiale und Groesse, die noch offen ist. Sollen die Dispos
    /// nicht reduziert werden, bleibt die Buchung, wie sie ist.
    /// </summary>
    public class WareneingangBuchungsabgleicher : IWareneingangBuchungsabgleicher
    {
        private readonly IOffeneDisposService _OffeneDisposService;

        public WareneingangBuchungsabgleicher() : this(new OffeneDisposImplementation())
        {
        }

        public WareneingangBuchungsabgleicher(IOffeneDisposService offeneDisposService)
        {
            _OffeneDisposService = offeneDisposService;
        }

        /// <summary>
        /// Leaves the booking unchanged when it is null, has DisposNichtReduzieren set, or has no
        /// position with BestNr 0. Open dispos are fetched once per booking.
        /// </summary>
        public void GleicheAb(BuchungWareneingang buchung)
        {
            if (buchung == null || buchung.DisposNichtReduzieren || buchung.Positionen == null || !buchung.Positionen.Any(x => x.BestNr == 0))
            {
                return;
            }
            var offeneDispos = _OffeneDisposService.HoleOffeneDispos(buchung.Parameter, buchung.KeyAgru, buchung.KeyAaus);
            foreach (var position in buchung.Positionen.Where(x => x.BestNr == 0))
            {
                // Open means ordered minus received above zero, with a missing receipt counted as
                // 0. With 10 ordered and 4 received, 6 remain and it matches; 10 and 10 does not.
                // The first match in the service's order wins.
                var dispo = offeneDispos?.FirstOrDefault(x => x.bpag_key_fili == position.KeyFili && x.bpag_pos_ref == position.PosRef
                                                              && x.bpag_menge - (x.bpag_eing_menge ?? 0) > 0);
                if (dispo == null)
                {
                    continue;
                }
                position.BestNr = dispo.bpag_bestnr;
                position.LfdNr = dispo.bpag_lfd_nr;
                position.KeyFiliBst = dispo.bpag_key_fili;
            }
        }
    }
}
