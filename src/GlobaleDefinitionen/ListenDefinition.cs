namespace GlobaleDefinitionen
{
    /// <summary>
    /// Eine Spalte einer Liste: Feldname (die Spalte im SQL; "B:" davor: nur gebunden, nicht im SQL), BindingName (die Eigenschaft,
    /// wenn sie anders heisst), ResourceKey der Ueberschrift und Anzeigetyp ("Text", "Dezimal", "Datum", "Artikelnummer").
    /// </summary>
    public class ListenDefinition
    {
        public string Feldname { get; set; }
        public string BindingName { get; set; }
        public string ResourceKey { get; set; }
        public string Anzeigetyp { get; set; }
        public bool NichtAnzeigen { get; set; }
    }
}
