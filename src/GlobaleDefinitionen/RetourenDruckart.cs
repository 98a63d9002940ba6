namespace GlobaleDefinitionen
{
    /// <summary>Wie ein Retourenbeleg gedruckt wird (gespeichert in rvwb_druckart).</summary>
    public enum RetourenDruckart : byte
    {
        NormalerDruck = 0,
        Einzeln = 1,
        Sammeldruck = 2,
        SammeldruckKeineText = 3,
        KundenanschreibenWithLogo = 4
    }
}
