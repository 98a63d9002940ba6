namespace GlobaleDefinitionen
{
    /// <summary>Die Zusatzattribute der Ausfuehrungen (attr). Nur im Prozess genutzt: ohne [ServiceContract], denn ein Vertrag ohne Operation laesst den Host scheitern.</summary>
    public interface IAttrService : IImplementation<Attr>
    {
    }
}
