namespace Implementationen
{
    /// <summary>Absenderdaten (Mandant mit Logo, Filiale) fuer Belege; die Dienste, die davon erben, holen sie.</summary>
    public interface IBelegDatenService
    {
    }
}
