namespace Implementationen
{
    /// <summary>Holt die Artikel fuer eine neue Aktion in die Arbeitstabelle (CreateAktionsArtikelListe_IPOS).</summary>
    public interface IAusfuehrerPmaArtikelHoler : IAusfuehrerPmaVorhandeneAktionArtikelHoler
    {
    }
}
