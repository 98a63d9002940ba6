using System.Collections.Generic;

namespace GlobaleDefinitionen
{
    /// <summary>Sucht Artikel. Nur im Prozess genutzt.</summary>
    public interface IArtikelSucheService
    {
        IList<ArtikelSuche> HoleSuchergebnisFuerVedes(ServerParameter serverParameter, string anr, string vedesAnr, string herstellerAnr, int keyLief);
    }
}
