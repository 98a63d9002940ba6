using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    /// <summary>
    /// Basis der Bestandteile der Artikelnummer. Ein Bestandteil ohne Wert in den Parametern (Branche, Jahreskennzeichen) bleibt leer;
    /// ArtikelNrBestandteileverwalter meldet ihn dann als nicht gesetzt.
    /// </summary>
    public abstract class ArtikelNrElement : IArtikelNrElement
    {
        /// <summary>
        /// The type is fixed at construction; StartPos and AnzahlStellen are filled in later by the
        /// verwalter.
        /// </summary>
        protected ArtikelNrElement(ArtikelNrBestandteilTyp typ)
        {
            Typ = typ;
        }

        public ArtikelNrBestandteilTyp Typ { get; private set; }

        public byte StartPos { get; set; }

        public byte AnzahlStellen { get; set; }

        /// <summary>
        /// Types without an override return an empty value, which ErstelleArtikelNrAus then
        /// reports.
        /// </summary>
        public virtual string ErtelleWertFuerArtNr(ArtikelNummerErstellerParameter parameter)
        {
            return string.Empty;
        }

        /// <summary>Die Zahl, vorn mit Nullen auf die Laenge des Bestandteils aufgefuellt.</summary>
        protected string _MitNullen(int? zahl)
        {
            // Example: AnzahlStellen 3 and zahl 7 give "007". Longer numbers are not cut, so 1234
            // stays "1234". null gives empty.
            return zahl == null ? string.Empty : zahl.Value.ToString().PadLeft(AnzahlStellen, '0');
        }

        /// <summary>Ein Teil der Fedas-Warengruppe (Kategorie 1, Erlebnisbereich 2, Hauptgruppe 2, Untergruppe 1 Stelle).</summary>
        protected string _Fedas(ArtikelNummerErstellerParameter parameter, int start, int laenge)
        {
            var fedas = parameter.Warengruppen ?? string.Empty;
            // A null or too short Warengruppen gives an empty string instead of throwing. Example:
            // "123456" with start 3 and length 2 gives "45".
            return fedas.Length < start + laenge ? string.Empty : fedas.Substring(start, laenge);
        }
    }
}
