using System.Collections.Generic;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Die Positionen der Preismodul-Aktionen (pmap).</summary>
    [ServiceContract]
    public interface IPmapService : IImplementation<Pmap>
    {
        /// <summary>Loescht die als geloescht markierten Positionen und speichert die uebrigen nach ihrem Status.</summary>
        [OperationContract]
        new FehlerObjekt SpeichereListe(ServerParameter parameter, IList<Pmap> liste);

        /// <summary>Der hoechste pmap_key_pmap der Aktion (0 ohne Positionen).</summary>
        [OperationContract]
        int ErmittleMaxKeyPmap(ServerParameter serverParameter, Pmak aktion);

        /// <summary>Kopiert alle Positionen der Aktion keyPmakKopieVon in die Aktion keyPmak.</summary>
        [OperationContract]
        FehlerObjekt KopierePositionen(ServerParameter serverParameter, int keyPmakKopieVon, int keyPmak);
    }
}
