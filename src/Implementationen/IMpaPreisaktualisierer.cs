using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>Berechnet die neuen Marktplatzpreise einer Aktion: fuer alle Positionen oder fuer die der Aktion mitgegebenen.</summary>
    public interface IMpaPreisaktualisierer
    {
        FehlerObjekt AktualisiereAktion(ServerParameter serverParameter, MarktplatzPreiseAktion aktion);
        FehlerObjekt AktualisierePositionen(ServerParameter serverParameter, MarktplatzPreiseAktion aktion);
    }
}
