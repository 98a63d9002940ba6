namespace Implementationen
{
    /// <summary>Erstellt die Filter der Rechnungssuche aus der Auswahl (InvFilterParameter).</summary>
    public interface IInvAuswahlFilterProvider : IInvFilterProviderBasis
    {
    }
}
