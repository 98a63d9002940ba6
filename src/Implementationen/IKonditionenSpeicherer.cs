/*
 * Stores Akek conditions and creates assignments for them. A combined operation takes
 * ErweiterteRabattParameter, while the separate steps take a List of Akek; Initialisiere supplies
 * the IDbZugriff.
 */
using System.Collections.Generic;

using ElvoNex.Datenzugriff;

using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IKonditionenSpeicherer
    {
        void Initialisiere(IDbZugriff dbZugriff);
        FehlerObjekt SpeichereNeueKonditionenUndErstelleNeueZuordnung(ServerParameter parameter,
	        ErweiterteRabattParameter rabattParameter);

        /// <summary>
        /// Creates only the new assignment, whereas SpeichereKonditionen only stores the
        /// conditions.
        /// </summary>
        FehlerObjekt ErstelleNeueZuordnung(ServerParameter parameter, List<Akek> konditionen);
        FehlerObjekt SpeichereKonditionen(ServerParameter parameter, List<Akek> konditionen);
    }
}
