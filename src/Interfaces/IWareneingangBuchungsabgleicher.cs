using GlobaleDefinitionen.Buchungen;

namespace Interfaces
{
    /// <summary>Ordnet die Positionen eines Wareneingangs ohne Auftrag den offenen Dispos des Artikels zu.</summary>
    public interface IWareneingangBuchungsabgleicher
    {
        void GleicheAb(BuchungWareneingang buchung);
    }
}
