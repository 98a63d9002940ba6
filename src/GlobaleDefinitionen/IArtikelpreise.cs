using System.Collections.ObjectModel;

namespace GlobaleDefinitionen
{
    /// <summary>Die Preise eines Artikels und der Preis, der fuer eine Filiale und Groesse gilt.</summary>
    public interface IArtikelpreise
    {
        ObservableCollection<PreisPosition> Preise { get; set; }
        PreisPosition ErmittleArtikelpreisFuer(int keyFili, byte posRef);
    }
}
