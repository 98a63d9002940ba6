/*
 * Takes BuchungDispoMinus entries and returns an IBuchung list, with settable Meldungen and
 * BestellSortimente lists alongside.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace Implementationen.Buchungen
{
    public interface IDispoMinusAbgleicher
    {
        IList<IBuchung> Aktualisiere(IList<BuchungDispoMinus> buchungen);

        IList<string> Meldungen { get; set; }

        IList<LieferantenBestellungDetails> BestellSortimente { get; set; }
    }
}
