using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Vergibt den naechsten Schluessel einer Tabelle.</summary>
    public interface ISchluesselGenerator
    {
        int HoleSchluesselFuer(ServerParameter serverParameter);
    }
}
