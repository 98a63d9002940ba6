/*
 * Declares filling and deleting for one IBuchungFilialverschiebung, both returning FehlerObjekt,
 * with database access given through Initialisiere.
 */
using GlobaleDefinitionen;
using ElvoNex.Datenzugriff;

namespace Implementationen.Buchungen
{
    public interface IWabeFueller
    {
        FehlerObjekt Fuelle(IBuchungFilialverschiebung buchung);
        FehlerObjekt LoescheWarenbewegungenFuer(IBuchungFilialverschiebung buchung);
        void Initialisiere(IDbZugriff dbZugriff);
    }
}
