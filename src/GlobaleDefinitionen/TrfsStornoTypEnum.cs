namespace GlobaleDefinitionen
{
    /// <summary>Was ein Transferstorno storniert: den Empfang (eingebuchte Positionen) oder den Versand (gedruckte, offene).</summary>
    public enum TrfsStornoTypEnum
    {
        nur_Empfang,
        nur_Versand
    }
}
