using System.Collections.Generic;
using GlobaleDefinitionen;
// ReSharper disable once CheckNamespace

namespace ElvoNex.WinWa.Artikelverwaltung.Helper
{
	/// <summary>
	/// Klasse um im letzten Schritt vor den Buchungen die Menge an den Vorhandenen Bestand anzupassen
	/// </summary>
	/// <remarks>
	/// Auch in Zusammenhang mit der Möglichkeit der Buchung nach max Vorrat
	/// </remarks>
	public interface IAnbMengenAnpasser
	{
		/// <summary>
		/// Passt die Buchungsmengen in den Disposaldos an
		/// </summary>
		IList<Buchungsmenge> PasseDispoAn(IList<Buchungsmenge> mengen, AnbPosition vorhanden);

		/// <summary>
		/// Passt die Buchungsmengen in den Warenwirtschaftsbeständen und den Disposaldos an
		/// </summary>
		IList<Buchungsmenge> PasseWeAn(IList<Buchungsmenge> mengen, AnbPosition vorhanden, int rabattModell);
	}
}
