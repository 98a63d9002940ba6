using System.Collections.Generic;

namespace GlobaleDefinitionen
{
    /// <summary>Sucht Groessen (grps) ueber den Text aus Groessengang und Groesse.</summary>
    public interface IGroesseSucheService
    {
        IList<GroesseSuche> HoleSuchergebnis(ServerParameter serverParameter, string suchText, int maximaleAnzahlTreffer);
    }
}
