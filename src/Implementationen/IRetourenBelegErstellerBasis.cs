/*
 * Declares Initialisiere and two RetourenBeleg builders, one for a mandant and one that also takes
 * a BestellFiliale.
 */
using System.Collections.Generic;
using ElvoNex.GlobaleDefinitionen;
using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IRetourenBelegErstellerBasis
    {
        void Initialisiere(ServerParameter serverParameter, RetourenBelegparameter reportParameter);
        /// <summary>
        /// rvwb defaults to null in both builders, and the default is compiled into callers.
        /// </summary>
        RetourenBeleg ErstelleBelegFuerMandant(BestellMandant mandant, RetourenBelegkopf kopf, IList<RetourenBelegartikel> artikel, Rvwb rvwb = null);
        RetourenBeleg ErstelleBelegFuerFiliale(BestellMandant mandant, RetourenBelegkopf kopf, IList<RetourenBelegartikel> artikel, BestellFiliale fili, Rvwb rvwb = null);
    }
}
