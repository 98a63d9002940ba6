/*
 * WCF contract reading and saving an article's NOS state, addressed by keyagru and keyaaus, with
 * keylief for supplier checks.
 */
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Der NOS-Stand eines Artikels: lesen, Lieferant pruefen, speichern (nosl, aaus, abes).</summary>
    [ServiceContract]
    public interface INosArtikelVerwaltungService
    {
        [OperationContract]
        NosInfo LiefereNosStatusFuer(ServerParameter serverParameter, int keyagru, byte keyaaus, int keylief);

        [OperationContract]
        bool IstDerLieferantNosAktiv(ServerParameter serverParameter, int keyagru, byte keyaaus, int keylief);

        /// <summary>
        /// Takes the whole ArtikelNosInfo plus the article-level active flag; SpeichereNosAktiv
        /// sets only that flag by keys.
        /// </summary>
        [OperationContract]
        FehlerObjekt SpeichereNosFuer(ServerParameter serverParameter, ArtikelNosInfo artikelNosInfo, bool nosAktivBeimArtikel);

        [OperationContract]
        FehlerObjekt SpeichereNosAktiv(ServerParameter serverParameter, int keyagru, byte keyaaus, bool nosAktivBeimArtikel);
    }
}
