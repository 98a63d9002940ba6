using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>Die Suche in Abbildungen: haelt den Datenbankzugriff, den ihr Aufrufer ihr gibt.</summary>
    public class AbbildungSucheImplementation : IIAbbildungSucheService
    {
        protected IDbZugriff _DbZugriff;

        public void InitialisiereImplementation(IDbZugriff dbZugriff)
        {
            _DbZugriff = dbZugriff;
        }
    }
}
