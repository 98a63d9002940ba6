using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Der SchluesselGeneratorBasis fuer eine feste Tabelle (new SchluesselGenerator("pmak")).</summary>
    public class SchluesselGenerator : SchluesselGeneratorBasis, ISchluesselGenerator
    {
        private readonly string _Tabelle;

        public SchluesselGenerator(string tabelle)
        {
            _Tabelle = tabelle;
        }

        public int HoleSchluesselFuer(ServerParameter serverParameter)
        {
            return HoleSchluesselFuer(serverParameter, _Tabelle);
        }
    }
}
