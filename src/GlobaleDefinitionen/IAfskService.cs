using GlobaleDefinitionen.Artikelverwaltung;

namespace GlobaleDefinitionen
{
    /// <summary>Die Koepfe der Festsortimente (afsk). Nur im Prozess genutzt: ohne [ServiceContract], denn ein Vertrag ohne Operation laesst den Host scheitern.</summary>
    public interface IAfskService : IImplementation<Afsk>
    {
    }
}
