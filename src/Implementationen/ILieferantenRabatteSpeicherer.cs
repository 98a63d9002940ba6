/*
 * Declares saving a Rabf list for one keyLief, returning FehlerObjekt; database access comes
 * through InitialisiereDbzugriff.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;
using System.Collections.Generic;

namespace Implementationen
{
    public interface ILieferantenRabatteSpeicherer
    {
        void InitialisiereDbzugriff(IDbZugriff dbZugriff);
        FehlerObjekt SpeichereRabatte(ServerParameter serverParameter, int keyLief, IList<Rabf> rabatte);
    }
}
