namespace GlobaleDefinitionen
{
    /// <summary>Option 26: die Kalkulation ist VK durch Brutto-EK (arek_brutto) oder durch Netto-EK (arek_netto).</summary>
    public enum KalkulationsBerechnungsart
    {
        Brutto = 0,
        Netto = 1
    }
}
