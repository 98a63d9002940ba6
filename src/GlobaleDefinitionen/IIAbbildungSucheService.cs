using ElvoNex.Datenzugriff;

namespace GlobaleDefinitionen
{
    /// <summary>Die Suche in Abbildungen; die Standardwerte eines Artikels geben ihr nur den Datenbankzugriff weiter.</summary>
    public interface IIAbbildungSucheService
    {
        void InitialisiereImplementation(IDbZugriff dbZugriff);
    }
}
