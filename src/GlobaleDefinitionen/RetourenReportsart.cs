namespace GlobaleDefinitionen
{
    /// <summary>Was mit Retourenbelegen geschieht (Entwurf, Festlegen, Drucken) und aus welcher Sicht sie kommen.</summary>
    public enum RetourenReportsart
    {
        Entwurf,
        Festlegen,
        Drucken,
        Rvwb,
        Rvwp1,
        Rvwp2,
        Lagerretoure,
        Lieferantenretoure
    }
}
