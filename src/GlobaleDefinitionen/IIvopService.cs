namespace GlobaleDefinitionen
{
    /// <summary>Die Rechnungspositionen (ivop).</summary>
    public interface IIvopService : IImplementation<Ivop>
    {
        /// <summary>Setzt ivop_status nach der zugeordneten Menge (wezi): 0 nichts, 1 ein Teil, 2 alles zugeordnet.</summary>
        FehlerObjekt AktualisiereStatus(ServerParameter serverParameter);

        FehlerObjekt AktualisiereArtikeldaten(ServerParameter serverParameter);
    }
}
