namespace GlobaleDefinitionen
{
    /// <summary>Ausgang von AusfuehrerDispoAenderung.Execute.</summary>
    public class DispoAenderungErgebnis
    {
        /// <summary>
        /// Buchungsfehler starts as a fresh FehlerObjekt, so a new result is never null there.
        /// </summary>
        public DispoAenderungErgebnis()
        {
            Buchungsfehler = new FehlerObjekt();
        }

        public int AnzahlGeaenderterPositionen { get; set; }
        public FehlerObjekt Buchungsfehler { get; set; }
    }
}
