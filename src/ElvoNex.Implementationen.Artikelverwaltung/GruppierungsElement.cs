namespace ElvoNex.Implementationen.Artikelverwaltung
{
    /// <summary>
    ///     Beschreibt einen zusammengefassten Abschnitt des Artikelnummeraufbaus.
    /// </summary>
    public class GruppierungsElement
    {
        /// <summary>
        ///     Die Artikeleigenschaft des Abschnitts.
        /// </summary>
        public int Eigenschaft { get; set; }

        /// <summary>
        ///     Der Startindex des Abschnitts in der Artikelnummer.
        /// </summary>
        public byte Index { get; set; }

        /// <summary>
        ///     Die Länge des Abschnitts.
        /// </summary>
        public byte Laenge { get; set; }
    }
}
