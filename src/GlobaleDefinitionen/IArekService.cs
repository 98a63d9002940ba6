namespace GlobaleDefinitionen
{
    /// <summary>Die Einkaufspreise (arek). Nur im Prozess genutzt: ohne [ServiceContract], denn ein Vertrag ohne Operation laesst den Host scheitern.</summary>
    public interface IArekService : IImplementation<Arek>
    {
    }
}
