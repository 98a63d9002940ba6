/*
 * Covers directory existence checks, directory creation and path splitting and joining as
 * interface operations.
 */
namespace GlobaleDefinitionen
{
    public interface IVerzeichnisBasisOperationen
    {
        bool ExistiertDasVerzeichnis(string pfad);
        void ErstelleVerzeichnis(string pfad);
        string BestimmeVerzeichnis(string dateinameMitPfad);
        string Combine(string pfad, string unterverzeichnis);
    }
}
