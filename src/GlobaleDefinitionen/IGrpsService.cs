namespace GlobaleDefinitionen
{
    /// <summary>Groessen der Groessengaenge (grps). Nur im Prozess genutzt: ohne [ServiceContract].</summary>
    public interface IGrpsService : IImplementation<Grps>
    {
        System.Collections.Generic.IList<Grps> HoleGroessteGroessePerGroessenGang(ServerParameter serverParameter);
    }
}
