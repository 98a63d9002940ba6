/*
 * Reads till receipts (kabt) of the mandant through the base mapper's filter placeholder, ordered
 * by branch, till, kast and bon number.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Die Kassenbons (kabt) des Mandanten.</summary>
    public class KabtMapper : DatenMapper<Kabt>, IKabtMapper
    {
        protected override void _DefiniereGenerierteSqlStatements()
        {
            _SqlSelectAlle = "SELECT * FROM dbo.kabt WHERE kabt_mandant = @Mandant " + PlatzhalterWhere + " ORDER BY kabt_key_fili, kabt_kasse, kabt_key_kast, kabt_bonnr";
        }

        public ObservableCollection<Kabt> HoleBonnsFuer(ServerParameter serverParameter, KassenbonUebersichtFilterParameter filterwerte)
        {
            return HoleAlleFuerFilter(serverParameter, new List<Filterkriterium>());
        }

        /// <summary>
        /// Bon numbers are compared as text through the CAST to varchar(10), so the list holds
        /// strings such as "1042".
        /// </summary>
        public ObservableCollection<Kabt> HoleBonnsFuer(ServerParameter serverParameter, IList<string> bonnrliste)
        {
            return HoleAlleFuerFilter(serverParameter, new List<Filterkriterium>
            {
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.SelectIn, "CAST(kabt_bonnr AS varchar(10))", bonnrliste)
            });
        }
    }
}
