using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IRetourenGutscheinnummerErmittler
    {
        /// <summary>
        /// The database access reaches the object only through this method.
        /// </summary>
        void InitialisiereDbZugriff(IDbZugriff dbZugriff);

        FehlerObjekt Ermittle(ServerParameter parameter);
    }
}
