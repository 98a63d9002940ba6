/*
 * Declares converting a list of Bpag positions into BuchungDispoEkKonditionen entries, with server
 * parameters as context.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Buchungen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public interface IAuftragsBuchungDispoEkKonditionenWandler
    {
        IList<BuchungDispoEkKonditionen> Wandle(ServerParameter serverParameter, IList<Bpag> positionen);
    }
}
