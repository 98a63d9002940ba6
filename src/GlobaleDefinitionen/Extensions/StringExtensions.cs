namespace GlobaleDefinitionen.Extensions
{
    public static class StringExtensions
    {
        /// <summary>Ersetzt ab startindex so viele Zeichen, wie ersatz lang ist; ein zu kurzer Text wird mit Leerzeichen verlaengert.</summary>
        public static string ErsetzenAb(this string text, int startindex, string ersatz)
        {
            text = (text ?? string.Empty).PadRight(startindex + ersatz.Length);
            return text.Substring(0, startindex) + ersatz + text.Substring(startindex + ersatz.Length);
        }

        /// <summary>Der Pfad mit einem abschliessenden Trenner (unter Windows "\").</summary>
        public static string AddBackslash(this string pfad)
        {
            return pfad.EndsWith("\\") || pfad.EndsWith("/") ? pfad : pfad + "\\";
        }
    }
}
