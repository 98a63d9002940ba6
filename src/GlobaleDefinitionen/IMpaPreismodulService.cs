/*
 * WCF contract reading the positions of one marketplace price action, selected by keyMpak, as a
 * page of rows, as one article's rows, or as sums.
 */
using System.Collections.Generic;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Die Liste der Positionen einer Marktplatzpreis-Aktion mit Artikel- und Marktplatzdaten, seitenweise, und ihre Summen.</summary>
    [ServiceContract]
    public interface IMpaPreismodulService
    {
        /// <summary>
        /// zeilenUeberspringen and zeilenAnzeigen give the rows skipped and the rows returned.
        /// </summary>
        [OperationContract]
        List<MpaPreismodulArtikel> HoleMpaPreismodulArtikelFuer(ServerParameter serverParameter, IList<Ferg> fergliste, int keyMpak, int zeilenUeberspringen, int zeilenAnzeigen, string sortierung, bool bildnameHinzufuegen);

        /// <summary>
        /// Overloads need distinct WCF operation names, so this one is exposed under Name.
        /// </summary>
        [OperationContract(Name = "HoleMpaPreismodulArtikelFuerArtikel")]
        List<MpaPreismodulArtikel> HoleMpaPreismodulArtikelFuer(ServerParameter serverParameter, IList<Ferg> fergliste, int keyMpak, string sortierung, int keyAgru);

        [OperationContract]
        List<MpaPreismodulArtikel> HolePreismodulArtikelSumme(ServerParameter serverParameter, int keyMpak, KalkulationsBerechnungsart kalkulationsBerechnungsart);
    }
}
