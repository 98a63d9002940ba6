/*
 * Creates keys for a given table through a base key generator that can be rebound to a database
 * access. The parameterless constructor uses a base generator without database access, and
 * InitialisiereSchluesselGenerator replaces it with one built on the given access.
 * ErstelleSchluessel checks the server parameters and then asks the current base generator for the
 * key.
 */
using System;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class ExtendedSchluesselGenerator : IExtendedSchluesselGenerator
    {
        private ISchluesselGeneratorBasis _SchluesselGeneratorBasis;

        public ExtendedSchluesselGenerator()
        {
            _SchluesselGeneratorBasis = new SchluesselGeneratorBasis();
        }

        public ExtendedSchluesselGenerator(ISchluesselGeneratorBasis schluesselGeneratorBasis)
        {
            _SchluesselGeneratorBasis = schluesselGeneratorBasis;
        }

        public void InitialisiereSchluesselGenerator(IDbZugriff dbZugriff)
        {
            // The check comes first, so a null access throws and keeps the current generator.
            _PruefeDbZugriff(dbZugriff);
            _SchluesselGeneratorBasis = new SchluesselGeneratorBasis(dbZugriff);
        }

        public int ErstelleSchluessel(ServerParameter serverParameter, string tabelle)
        {
            _PruefeServerParameter(serverParameter);
            return _SchluesselGeneratorBasis.HoleSchluesselFuer(serverParameter, tabelle);
        }

        private void _PruefeDbZugriff(IDbZugriff dbZugriff)
        {
            if (dbZugriff == null)
            {
                throw new ArgumentNullException("dbZugriff");
            }
        }

        private void _PruefeServerParameter(ServerParameter serverParameter)
        {
            if (serverParameter == null)
            {
                throw new ArgumentNullException("serverParameter");
            }
        }
    }
}
