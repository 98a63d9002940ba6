using System.Collections.Generic;

namespace GlobaleDefinitionen
{
    /// <summary>Die EANs der Schaufensterartikel (sarz). Nur im Prozess genutzt: ohne [ServiceContract].</summary>
    public interface ISarzService : IImplementation<Sarz>
    {
        IList<Sarz> HoleZugeordneteArtikel(ServerParameter serverParameter);
    }
}
