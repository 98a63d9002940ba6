namespace GlobaleDefinitionen
{
    /// <summary>Stammdaten Warengruppe (wgru).</summary>
    public interface IWgruService : IImplementation<Wgru>
    {
        /// <summary>Haengt die Warengruppen ohne FEDAS-Zuordnung, deren Nummer eine FEDAS-Produktgruppe ist, in diese ein (wgru_fedas).</summary>
        FehlerObjekt PruefeWarengruppenhierarchie(ServerParameter parameter);
    }
}
