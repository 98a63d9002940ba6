using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Gutscheine (guts); ein neuer bekommt seinen Schluessel aus dem Schluesselgenerator (Tabelle guts).</summary>
    public class GutsMapper : DatenMapper<Guts>
    {
        public override FehlerObjekt Speichere(ServerParameter serverParameter, Guts element)
        {
            if (element.Status == ElementStatus.Neu && element.guts_key_guts == 0)
            {
                element.guts_key_guts = new SchluesselGeneratorBasis(DbZugriff).HoleSchluesselFuer(serverParameter, "guts");
            }
            return base.Speichere(serverParameter, element);
        }
    }
}
