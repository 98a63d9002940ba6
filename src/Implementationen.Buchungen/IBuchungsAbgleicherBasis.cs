/*
 * Declares GleicheAb over one BuchungDispoMinus and its OffeneDispos, returning positions, plus
 * settable BestellungDetails and Meldungen lists held on the instance.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace Implementationen.Buchungen
{
    public interface IBuchungsAbgleicherBasis
    {
        IList<BuchungDispoMinusPosition> GleicheAb(BuchungDispoMinus buchung, IList<OffeneDispos> offeneDispos);

        IList<LieferantenBestellungDetails> BestellungDetails { get; set; }

        IList<string> Meldungen { get; set; }
    }
}
