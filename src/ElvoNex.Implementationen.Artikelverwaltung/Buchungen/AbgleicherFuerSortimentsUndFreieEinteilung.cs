namespace Implementationen.Buchungen
{
	public class AbgleicherFuerSortimentsUndFreieEinteilung : BuchungsAbgleicherBasis
	{
	}
}
