/*
 * Wraps SchluesselGeneratorBasis for one fixed table name.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Fortlaufende Schluessel einer Tabelle (Zaehler in dbo.schl), im Datenzugriff des Aufrufers, wenn er einen uebergibt.</summary>
    public class SchluesselGenerator : ISchluesselGenerator
    {
        private readonly string _Tabelle;
        private ISchluesselGeneratorBasis _SchluesselGenerator;

        public SchluesselGenerator(string tabelle)
        {
            _Tabelle = tabelle;
        }

        public void InitialisiereSchluesselGenerator(IDbZugriff dbZugriff)
        {
            _SchluesselGenerator = new SchluesselGeneratorBasis(dbZugriff);
        }

        public int HoleSchluesselFuer(ServerParameter serverParameter)
        {
            // Without InitialisiereSchluesselGenerator, the first call creates a
            // SchluesselGeneratorBasis with its own data access from DatenzugriffFabrik and keeps
            // it. Calling the initializer later replaces that instance.
            return (_SchluesselGenerator ?? (_SchluesselGenerator = new SchluesselGeneratorBasis())).HoleSchluesselFuer(serverParameter, _Tabelle);
        }
    }
}
