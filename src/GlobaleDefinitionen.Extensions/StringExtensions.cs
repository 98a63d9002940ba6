using System.Linq;
using System.Text;

namespace GlobaleDefinitionen.Extensions
{
    public static class StringExtensions
    {
        /// <summary>string.IsNullOrWhiteSpace als Erweiterung.</summary>
        public static bool IsNullOrWhiteSpace(this string text)
        {
            return string.IsNullOrWhiteSpace(text);
        }

        /// <summary>Ersetzt ab startindex so viele Zeichen, wie ersatz lang ist; ein zu kurzer Text wird mit Leerzeichen verlaengert.</summary>
        public static string ErsetzenAb(this string text, int startindex, string ersatz)
        {
            // Example: "ab", startindex 4, ersatz "XY" pads to six characters and gives "ab  XY".
            // Null text counts as empty, and a null ersatz throws.
            text = (text ?? string.Empty).PadRight(startindex + ersatz.Length);
            return text.Substring(0, startindex) + ersatz + text.Substring(startindex + ersatz.Length);
        }

        /// <summary>Fuegt einfuegetext an der Stelle startindex ein (hinter einem zu kurzen Text).</summary>
        public static string FuegeTextEinAbStelle(this string text, int startindex, string einfuegetext)
        {
            text = text ?? string.Empty;
            // Clamped to the text length, so "ab" with startindex 5 gives "ab" plus the insert,
            // without padding. A negative startindex throws.
            return text.Insert(System.Math.Min(startindex, text.Length), einfuegetext);
        }

        /// <summary>Entfernt ab startindex anzahl Zeichen, soweit der Text so lang ist.</summary>
        public static string EntferneZeichenAbStelle(this string text, int startindex, int anzahl)
        {
            if (text == null || startindex >= text.Length)
            {
                return text;
            }
            // Example: "abcdef", startindex 4, anzahl 10 removes "ef" and gives "abcd".
            return text.Remove(startindex, System.Math.Min(anzahl, text.Length - startindex));
        }

        /// <summary>Hoechstens die ersten laenge Zeichen; null bleibt null.</summary>
        public static string Left(this string text, int laenge)
        {
            return text.KuerzeAuf(laenge);
        }

        /// <summary>Der Text, auf hoechstens laenge Zeichen gekuerzt.</summary>
        public static string KuerzeAuf(this string text, int laenge)
        {
            // A negative laenge makes Substring throw unless the text is null.
            return text == null || text.Length <= laenge ? text : text.Substring(0, laenge);
        }

        /// <summary>Eine Eingabe als LIKE-Muster "beginnt mit": "*" wird "%", am Ende steht "%".</summary>
        public static string PasseAnFuerInSuche(this string text)
        {
            // Example: " Mey*er " becomes "Mey%er%". An empty input becomes "%", which matches
            // every value.
            var muster = (text ?? string.Empty).Trim().Replace('*', '%');
            return muster.EndsWith("%") ? muster : muster + "%";
        }

        /// <summary>Eine Eingabe als LIKE-Muster: die Platzhalter "*" und "?" werden "%" und "_".</summary>
        public static string ErsetzeSuchplatzhalter(this string text)
        {
            // No "%" is appended here, unlike PasseAnFuerInSuche. Any "%" or "_" already typed
            // stays a wildcard.
            return (text ?? string.Empty).Trim().Replace('*', '%').Replace('?', '_');
        }

        /// <summary>Der Text ohne ende, wenn er damit endet.</summary>
        public static string EntferneAmEnde(this string text, string ende)
        {
            // A null ende throws. EndsWith here compares using the current culture.
            return text != null && text.EndsWith(ende) ? text.Substring(0, text.Length - ende.Length) : text;
        }

        /// <summary>Der Text mit HTML-Zeichen (&amp;amp; &amp;lt; …) fuer die Sonderzeichen, die HTML-Textfelder der Berichte sonst deuten.</summary>
        public static string WandleSonderZeichenInHtmlZeichenFuer(this string text)
        {
            // Null gives null.
            return System.Net.WebUtility.HtmlEncode(text);
        }

        /// <summary>Der Pfad mit einem abschliessenden Trenner (unter Windows "\").</summary>
        public static string AddBackslash(this string pfad)
        {
            // A null path throws. Both "\" and "/" count as a trailing separator, so neither gets
            // doubled.
            return pfad.EndsWith("\\") || pfad.EndsWith("/") ? pfad : pfad + "\\";
        }

        /// <summary>Der Text nur aus Buchstaben und Ziffern (Scanner liefern Steuer- und Trennzeichen mit); null wird leer.</summary>
        public static string EntferneSonderzeichen(this string text)
        {
            // char.IsLetterOrDigit keeps Unicode letters such as "ä" and "ß".
            return text == null ? string.Empty : new string(text.Where(char.IsLetterOrDigit).ToArray());
        }

        /// <summary>
        /// Die Artikelnummer im Format von Option 189: jedes '#' des Formats nimmt das naechste Zeichen der Nummer,
        /// jedes andere Zeichen wird eingefuegt; uebrige Zeichen der Nummer werden angehaengt. Ohne Format unveraendert.
        /// </summary>
        public static string FormatiereAus(this string artikelnummer, string format)
        {
            if (string.IsNullOrEmpty(artikelnummer) || string.IsNullOrEmpty(format))
            {
                return artikelnummer;
            }
            var ergebnis = new StringBuilder();
            var position = 0;
            // Example: "12345" with "##-###" gives "12-345". With "##-##" it also gives "12-345",
            // because the rest is appended.
            foreach (var zeichen in format)
            {
                // Stops once the number is used up, so "12" with "##-###" gives "12" without a
                // trailing "-".
                if (position >= artikelnummer.Length)
                {
                    break;
                }
                ergebnis.Append(zeichen == '#' ? artikelnummer[position++] : zeichen);
            }
            return ergebnis + artikelnummer.Substring(position);
        }

        /// <summary>Der Text ohne fuehrende Nullen ("004012" wird "4012"); null bleibt null.</summary>
        public static string EntferneFuehrendeNullen(this string text)
        {
            // Trims spaces first. "000" becomes empty, not "0".
            return text == null ? null : text.Trim().TrimStart('0');
        }

        /// <summary>Der Text ohne jedes Vorkommen von zeichen ("12.345" ohne "." wird "12345").</summary>
        public static string Remove(this string text, string zeichen)
        {
            // Null text, or null or empty zeichen, throws.
            return text.Replace(zeichen, string.Empty);
        }
    }
}
