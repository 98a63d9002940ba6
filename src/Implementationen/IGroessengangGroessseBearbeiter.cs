namespace Implementationen
{
    /// <summary>Bildet den Suchtext aus Groessengang und Groesse fuer die Groessensuche.</summary>
    public interface IGroessengangGroessseBearbeiter
    {
        string ErstelleGroessengangGroesseString(string groessengang, string groesse);
    }
}
