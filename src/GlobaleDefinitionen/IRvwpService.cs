/*
 * Declares the WCF contract for the rvwp return positions. It covers saving single rows or lists,
 * updating the supplier status, voucher data and print results by key, and reading returns by
 * keys, key figures or a table name with a period filter. Changes report back through
 * FehlerObjekt.
 */
using System.Collections.Generic;
using System.ServiceModel;
using ElvoNex.Datenzugriff;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Abbildungen.Artikel;

namespace GlobaleDefinitionen
{
    /// <summary>
    /// Die Retourenpositionen (rvwp). RvwpImplementation traegt [OperationBehavior], darum erbt diese Schnittstelle nicht
    /// IImplementation&lt;Rvwp&gt; (Mono); die allgemeinen Operationen, die Aufrufer ueber sie rufen, stehen hier selbst.
    /// </summary>
    [ServiceContract]
    public interface IRvwpService
    {
        /// <summary>
        /// Without [OperationContract] this method is not part of the WCF contract. Only in-process
        /// callers holding the interface can hand it the database access.
        /// </summary>
        void InitialisiereImplementation(IDbZugriff dbZugriff);

        [OperationContract]
        FehlerObjekt Speichere(ServerParameter parameter, Rvwp element);

        [OperationContract]
        FehlerObjekt SpeichereListe(ServerParameter parameter, IList<Rvwp> liste);

        [OperationContract]
        FehlerObjekt AktualisiereRetoureNachDemDrucken(ServerParameter serverParameter, int keyRvwp, string retourennummer, int posnr, byte statusLieferant);

        [OperationContract]
        FehlerObjekt SetzeStatusLieferant(ServerParameter serverParameter, int keyRvwp, byte status);

        /// <summary>
        /// Unlike SetzeStatusLieferant, which takes one key, this takes a list of keys. keyWunsch
        /// is nullable, so the reset can be called without one.
        /// </summary>
        [OperationContract]
        FehlerObjekt SetzeStatusLieferantZurueck(ServerParameter serverParameter, IList<int> keyRvwp, int? keyWunsch);

        [OperationContract]
        IList<Rvwp> HoleRetourenFuer(ServerParameter serverParameter, IList<int> keyRvwp);

        [OperationContract]
        FehlerObjekt UpdateListeRvwp(ServerParameter serverParameter, IList<Rvwp> elemente);

        [OperationContract]
        FehlerObjekt UpdateGutschein(ServerParameter serverParameter, int keyRvwp, int? keyGuts, decimal? gutscheinwert, byte? antwortart);

        [OperationContract]
        KennzahlenWerteRvwp HoleKennzahlenWerte(ServerParameter parameter, int keyAgru, byte keyAaus);

        [OperationContract]
        IList<Rvwp> HoleRetourenmenge(ServerParameter parameter, string tabellenname, IList<Filterkriterium> filterZeitraum);
    }
}
