using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GlobaleDefinitionen
{
    /// <summary>Laedt Standardwerte (stand); mit einem Objekt tragen die SubTasks sie darin ein.</summary>
    public interface IStandardwerteLaden<T>
    {
        List<IStandardwerteAufgabe<T>> SubTasks { get; }

        ObservableCollection<Standardwert> LadeStandardwerte(ServerParameter parameter, IList<Filterkriterium> filterkriterien);

        void LadeStandardwerte(ServerParameter parameter, IList<Filterkriterium> filterkriterien, T objekt, string controlKonstante);
    }

    /// <summary>Ein Schritt zwischen Standardwerten und einem Objekt.</summary>
    public interface IStandardwerteAufgabe<T>
    {
        void Ausfuehren(ServerParameter parameter, T objekt, List<Standardwert> standardwerte, string controlKonstante);
    }
}
