namespace GlobaleDefinitionen
{
    /// <summary>Die Preislagen (prla). Nur im Prozess genutzt: ohne [ServiceContract], denn ein Vertrag ohne Operation laesst den Host scheitern.</summary>
    public interface IPrlaService : IImplementation<Prla>
    {
    }
}
