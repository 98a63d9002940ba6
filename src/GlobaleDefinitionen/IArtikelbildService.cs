using System.Collections.Generic;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Artikelbilder aus dem Bildpfad (Option 5001): ein Bild ganz oder viele verkleinert (160x100) fuer Listen.</summary>
    [ServiceContract]
    public interface IArtikelbildService
    {
        [OperationContract]
        byte[] LadeDasArtikelBild(ServerParameter parameter, string bildname);

        /// <summary>Der Parametername names ist so, wie PmaReportImplementation ihn benannt uebergibt.</summary>
        [OperationContract]
        IList<ArtikellistenZeileBild> LadeArtikellistenZeileBilder(ServerParameter parameter, IList<string> names);
    }
}
