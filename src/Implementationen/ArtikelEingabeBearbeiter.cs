/*
 * Splits an input string into an article number and a size and drops any quantity prefix; the
 * results stay in two properties until the next call.
 */
namespace Implementationen
{
    /// <summary>Zerlegt eine Artikeleingabe der Form [Menge*]Artikelnummer[+Groesse] (so bildet sie der MDE-Zerleger).</summary>
    public class ArtikelEingabeBearbeiter : IArtikelEingabeBearbeiter
    {
        public string Artikelnummer { get; private set; }
        public string Groesse { get; private set; }

        public void ZerlegeArtikelEingabe(string eingabe)
        {
            var text = (eingabe ?? string.Empty).Trim();
            // Drops everything up to the first "*", and with no "*" IndexOf gives -1, which keeps
            // the whole text; "3*4711+42" gives 4711 and 42, and null gives two empty strings.
            text = text.Substring(text.IndexOf('*') + 1);
            var plus = text.IndexOf('+');
            Artikelnummer = (plus < 0 ? text : text.Substring(0, plus)).Trim();
            Groesse = plus < 0 ? string.Empty : text.Substring(plus + 1).Trim();
        }
    }
}
