/*
 * Reads supplier conditions for a KonditionFilterParameter and exposes the condition groups. The
 * two calculation methods take no ServerParameter and work only on a keyFili and an
 * ErweiterteRabattParameter that the caller already holds, for example one returned by
 * HoleKonditionenFuer.
 */
using System.Collections.Generic;

using ElvoNex.Datenzugriff;

using GlobaleDefinitionen;

namespace Implementationen
{
    public interface ILieferantenKonditionenErmittler
    {
        IList<Akek> Konditionsgruppen { get; }
        void Initialisiere(IDbZugriff dbZugriff);
        decimal ErmittleRabattFuer(ServerParameter serverParameter, KonditionFilterParameter filterParameter);
	    
        ErweiterteRabattParameter HoleKonditionenFuer(ServerParameter parameter,
                KonditionFilterParameter filterParameter);

        decimal BerechneEinkaufskonditionFuerEineFiliale(int keyFili, ErweiterteRabattParameter erweiterteRabattParameter);

        /// <summary>
        /// Derives the net purchase price from ekBrutto and kosten for one keyFili.
        /// </summary>
        decimal BerechneEkNetto(int keyFili, decimal ekBrutto, decimal kosten, ErweiterteRabattParameter erweiterteRabattParameter);
    }
}
