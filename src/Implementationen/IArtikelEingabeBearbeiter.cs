namespace Implementationen
{
    /// <summary>Zerlegt eine Artikeleingabe der Form [Menge*]Artikelnummer[+Groesse].</summary>
    public interface IArtikelEingabeBearbeiter
    {
        string Artikelnummer { get; }
        string Groesse { get; }
        void ZerlegeArtikelEingabe(string eingabe);
    }
}
