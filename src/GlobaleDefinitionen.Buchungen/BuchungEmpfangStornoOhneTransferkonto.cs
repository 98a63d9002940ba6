namespace GlobaleDefinitionen.Buchungen
{
    /// <summary>Storno des Empfangs einer direkten Filialverschiebung (ohne Transferkonto): die Ware geht mit negativer Menge zurueck.</summary>
    public class BuchungEmpfangStornoOhneTransferkonto : BuchungTransfereingangStorno
    {
    }
}
