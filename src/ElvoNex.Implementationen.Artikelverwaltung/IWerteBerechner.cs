/*
 * Declares adding a calculator by field name with a bool for success, the needed option numbers,
 * and one SetzeWerteIn call for Artikeldaten.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public interface IWerteBerechner
    {
        IList<short> BenoetigteOptionen { get; set; }

        bool FuegeKennzahlenBerechnerDenWerteBerechnerHinzu(string feldname);

        void SetzeWerteIn(ServerParameter serverParameter, Artikeldaten artikel);
    }
}
