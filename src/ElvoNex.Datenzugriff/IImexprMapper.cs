/*
 * Adds HoleAnzahl, which returns an Imexpr collection rather than a number, and the oldest date as
 * a nullable DateTime.
 */
using System;
using System.Collections.ObjectModel;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Abbildungen.Auswertung;

namespace ElvoNex.Datenzugriff
{
    public interface IImexprMapper : IDatenMapper<Imexpr>
    {
        ObservableCollection<Imexpr> HoleAnzahl(ServerParameter serverParameter);
        DateTime? HoleAeltesteDatum(ServerParameter serverParameter);
    }
}
