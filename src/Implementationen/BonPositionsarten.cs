/*
 * Enumerates receipt position kinds with explicit values: 1 to 13, then 50, 51, 60 and 90. No
 * member is 0, so the default value matches no named kind.
 */
namespace Implementationen
{
	/// <summary>
	/// Arten einer Bonposition.
	/// </summary>
	public enum BonPositionsarten
	{
		Verkauf = 1,
		VerkaufAuswahl = 2,
		Auswahl = 3,
		Reklamation = 4,
		Ruecknahme = 5,
		RuecknahmeAuawahl = 6,
		Anzahlung = 7,
		Reservierung = 8,
		Geschenkbon = 9,
		Setverkauf = 10,
		Service = 11,
		Reparatur = 12,
		Gutschrift = 13,
		/// <summary>
		/// Values 50 and 51 use the same numbers and names as in BonArten.
		/// </summary>
		AusgabeKonten = 50,
		Kundenbestellung = 51,
		Belegzahlung = 60,
		Versandkosten = 90
	}
}
