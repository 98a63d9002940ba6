namespace GlobaleDefinitionen
{
    /// <summary>Die Buchungsvorgaenge, fuer die es Druckvorgaben gibt (DruckVorgabenFabrik, Optionen 2201 bis 2228).</summary>
    public enum BuchungsVorgaenge
    {
        Dispo,
        WareneingangBuchen,
        AbstimmungBuchen,
        AbstimmungAbschliessen,
        Bestandsaenderung,
        WarenabgabeBuchen
    }
}
