/*
 * Enumerates receipt kinds with explicit values: 0 to 12 without gaps, then 50 and 51, so
 * reordering members keeps their numbers.
 */
namespace Implementationen
{
	/// <summary>
	/// Arten eines Bons.
	/// </summary>
	public enum BonArten
	{
		Kassenlade = 0,
		Standard = 1,
		Restzahlung = 2,
		Rechnungsausgleich = 3,
		Gutschein = 4,
		Abschoepfung = 5,
		Einlage = 6,
		Filialtausch = 7,
		Storno = 8,
		Anzahlung = 9,
		Gutschrift = 10,
		Differenz = 11,
		NullBon = 12,
		AusgabeKonten = 50,
		Kundenbestellung = 51
	}
}
