namespace ElvoNex.Implementationen
{
    /// <summary>Gemeinsame Basis der Aufrufer der SmartESL Access Points (EpZuordner, EpAufheber, EpArtikelAktualisierer).</summary>
    public interface IEpAufruferBasis
    {
    }
}
