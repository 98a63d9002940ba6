namespace GlobaleDefinitionen
{
    /// <summary>Die Verkaufspreise (arvk). Nur im Prozess genutzt: ohne [ServiceContract], denn ein Vertrag ohne Operation laesst den Host scheitern.</summary>
    public interface IArvkService : IImplementation<Arvk>
    {
    }
}
