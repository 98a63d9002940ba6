/*
 * Before the generic save, a new dbo.sarz element with key 0 gets the next key from
 * SchluesselGeneratorBasis and the caller's mandant.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>dbo.sarz; eine neue Zeile bekommt den naechsten Schluessel aus dbo.schl.</summary>
    public class SarzMapper : DatenMapper<Sarz>
    {
        public override FehlerObjekt Speichere(ServerParameter serverParameter, Sarz element)
        {
            // Elements that are not new, or that already have a key, keep theirs. A null element
            // goes to the base save unchanged.
            if (element != null && element.Status == ElementStatus.Neu && element.sarz_key_sarz == 0)
            {
                element.sarz_key_sarz = new SchluesselGeneratorBasis(DbZugriff).HoleSchluesselFuer(serverParameter, "sarz");
                element.sarz_mandant = serverParameter.Mandant;
            }
            return base.Speichere(serverParameter, element);
        }
    }
}
