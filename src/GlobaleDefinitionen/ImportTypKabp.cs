namespace GlobaleDefinitionen
{
    /// <summary>Der Importtyp eines imda-Satzes (imda_importtyp); dieselben Werte wie InbImportTyp.</summary>
    public enum ImportTypKabp : byte
    {
        ImportKasse = 1,
        ImportAca = 2,
        ImportMde = 6
    }
}
