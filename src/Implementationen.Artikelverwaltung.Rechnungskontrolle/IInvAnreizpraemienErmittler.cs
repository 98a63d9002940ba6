/*
 * Declares one operation that receives server parameters and InvWareneingang entries and returns a
 * list of InvWareneingang.
 */
using GlobaleDefinitionen;
using System.Collections.Generic;

namespace Implementationen.Artikelverwaltung.Rechnungskontrolle
{
    public interface IInvAnreizpraemienErmittler
    {
        IList<InvWareneingang> BerechneEkNettoMitAnreizpraemienFuerWe(ServerParameter serverParameter, IList<InvWareneingang> wareneingaenge);
    }
}
