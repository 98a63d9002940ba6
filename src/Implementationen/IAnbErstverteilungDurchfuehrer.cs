using GlobaleDefinitionen;

namespace Implementationen
{
	/// <summary>
	/// Call InitialisiereService before FuehreVerteilungDurch; the distribution runs the steps held
	/// by that IAnbPositionService.
	/// </summary>
	public interface IAnbErstverteilungDurchfuehrer
	{
		/// <summary>
		/// Initialisiert den Service
		/// </summary>
		/// <param name="service"></param>
		void InitialisiereService(IAnbPositionService service);

		/// <summary>
		/// Führt mit den gebenen Parametern und den im Service vorhandenen-Schritten die Verteilung durch
		/// </summary>
		/// <param name="serverParameter"></param>
		/// <param name="buchungsParameter"></param>
		/// <returns></returns>
		FehlerObjekt FuehreVerteilungDurch(ServerParameter serverParameter, AnbBuchungsParameter buchungsParameter);
	}
}
