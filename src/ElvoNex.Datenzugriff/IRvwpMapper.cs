/*
 * Extends IDatenMapper<Rvwp> with updates to single Rvwp rows by keyRvwp, list updates, voucher
 * and credit handling, and reads of key figures and return quantities. Several members take the
 * Rvwp keys as one string (keyRvwpListe) rather than as an IList<int>.
 */
using System.Collections.Generic;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Abbildungen.Artikel;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IRvwpMapper : IDatenMapper<Rvwp>
    {
        FehlerObjekt AktuelleFehlermeldungen { get; set; }

        /// <summary>
        /// Receives the return number and position number together with the supplier status byte to
        /// store for one keyRvwp.
        /// </summary>
        void AktualisiereRetoureNachDemDrucken(ServerParameter serverParameter, int keyRvwp, string retourennummer, int posnr, byte statusLieferant);

        void SetzeStatusLieferant(ServerParameter serverParameter, int keyRvwp, byte status);

        void SetzeStatusLieferantZurueck(ServerParameter serverParameter, string keyRvwpListe, int? keyWunsch);

        FehlerObjekt UpdateListeRvwp(ServerParameter serverParameter, IList<Rvwp> elemente);

        /// <summary>
        /// Every argument except keyRvwp is nullable, so the voucher key, value and answer type can
        /// each be passed as null.
        /// </summary>
        FehlerObjekt UpdateGutschein(ServerParameter serverParameter, int keyRvwp, int? keyGuts, decimal? gutscheinwert, byte? antwortart);

        KennzahlenWerteRvwp HoleKennzahlenWerte(ServerParameter serverParameter, int keyAgru, byte keyAaus);

        /// <summary>
        /// The table to read is passed as a string, together with a period filter list.
        /// </summary>
        IList<Rvwp> HoleRetourenmenge(ServerParameter serverParameter, string tabellenname, IList<Filterkriterium> filterZeitraum);

        IList<Rvwp> HoleWerteFuer(ServerParameter serverParameter, string keyRvwpListe);

        FehlerObjekt SpeichereGutschrift(ServerParameter serverParameter, IList<Rvwp> elemente);
    }
}
