namespace Implementationen.Buchungen
{
	/// <summary>
	/// Adds no matching step of its own.
	/// </summary>
	public class AbgleicherFuerSortimentsUndFreieEinteilung : BuchungsAbgleicherBasis
	{
		// The first commit has an empty class here (CS0534). Nothing calls DispoEinteilung.FestsortimentUndFreieEinteilung;
		// like its neighbours it returns the positions it matched, here none.
		protected override System.Collections.Generic.IList<GlobaleDefinitionen.BuchungDispoMinusPosition> _GleicheBuchungAb()
		{
			return _AbgleichsPositionen;
		}
	}
}
