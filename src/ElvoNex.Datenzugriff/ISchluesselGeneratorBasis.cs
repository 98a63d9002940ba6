using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface ISchluesselGeneratorBasis
    {
        int HoleSchluesselFuer(ServerParameter serverParameter, string tabelle);
    }
}
