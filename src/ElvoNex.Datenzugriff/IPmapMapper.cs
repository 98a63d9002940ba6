/*
 * Extends IDatenMapper<Pmap> with the highest Pmap key of a Pmak, copying positions from one
 * keyPmak to another, and an error holder.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IPmapMapper : IDatenMapper<Pmap>
    {
        FehlerObjekt AktuelleFehlermeldungen { get; set; }
        int ErmittleMaxKeyPmap(ServerParameter serverParameter, Pmak aktion);
        FehlerObjekt KopierePositionen(ServerParameter serverParameter, int keyPmakKopieVon, int keyPmak);
    }
}
