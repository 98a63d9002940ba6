namespace GlobaleDefinitionen
{
    /// <summary>FEDAS-Code und Geschlecht (fges). Nur im Prozess genutzt: ohne [ServiceContract], denn ein Vertrag ohne Operation laesst den Host scheitern.</summary>
    public interface IFgesService : IImplementation<Fges>
    {
    }
}
