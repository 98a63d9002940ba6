namespace ElvoNex.Implementationen.Artikelverwaltung.Implementationsoptionen
{
    /// <summary>Die Werte der Option 3311: wie eine Merkmalaenderung der MAS gebucht wird.</summary>
    public enum Wert
    {
        /// <summary>
        /// The explicit numbers are the option's values, so renumbering would change what stored
        /// settings mean.
        /// </summary>
        NichtRueckwirkend = 0,
        Rueckwirkend = 1,
        Beides = 2,
        VonDruckabhaengig = 3
    }
}
