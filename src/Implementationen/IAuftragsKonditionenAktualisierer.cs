/*
 * Updates conditions selected by a KonditionFilterParameter and returns a FehlerObjekt;
 * InitialisiereService hands in an IAkekService.
 */
using GlobaleDefinitionen;

namespace Implementationen
{
	public interface IAuftragsKonditionenAktualisierer
	{
		void InitialisiereService(IAkekService service);
		
		FehlerObjekt Aktualisiere(ServerParameter parameter, KonditionFilterParameter filterParameter, ErweiterteZusatzrabatte zusatzRabatte);

        /// <summary>
        /// Overload that takes ErweiterteRabattParameter but keeps the parameter name
        /// zusatzRabatte.
        /// </summary>
        FehlerObjekt Aktualisiere(ServerParameter parameter, KonditionFilterParameter filterParameter, ErweiterteRabattParameter zusatzRabatte);
    }
}
