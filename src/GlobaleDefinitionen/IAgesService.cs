namespace GlobaleDefinitionen
{
    /// <summary>Artikelgeschlechter (ages). Nur im Prozess genutzt: ohne [ServiceContract].</summary>
    public interface IAgesService : IImplementation<Ages>
    {
    }
}
