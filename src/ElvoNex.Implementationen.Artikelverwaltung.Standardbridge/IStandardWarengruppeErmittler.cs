/*
 * Declares the lookup of a Wgru for a warengruppe string under given server parameters.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    public interface IStandardWarengruppeErmittler
    {
        Wgru Ermittle(ServerParameter serverParameter, string warengruppe);
    }
}
