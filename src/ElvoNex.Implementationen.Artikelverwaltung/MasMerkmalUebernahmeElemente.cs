/*
 * Builds the fixed catalog of feature-transfer handlers that the class exposes through
 * BetroffeneFelder, with one new IArtikelMerkmaleUebernahme instance per handler type. The
 * constructor fills a local list in three blocks marked agru, aaus and attr, which carry the names
 * of the three imported sub-namespaces. Only when the list is complete does the constructor assign
 * it to the property. Because List.Add appends, an entry's index equals its position in the
 * listing, so inserting a line shifts every later index by one. Each construction creates its own
 * handler objects, so two instances share none of them.
 */
using System.Collections.Generic;
using ElvoNex.Implementationen.Artikelverwaltung.aaus;
using ElvoNex.Implementationen.Artikelverwaltung.agru;
using ElvoNex.Implementationen.Artikelverwaltung.attr;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    /// <summary>
    /// Das MasMerkmalUebernahmeElemente Objekt.
    /// </summary>
    public class MasMerkmalUebernahmeElemente : IMasMerkmalUebernahmeElemente
    {
        /// <summary>
        /// Holt oder setzt die BetroffeneFelder.
        /// </summary>
        /// <value>Die BetroffeneFelder.</value>
        public IList<IArtikelMerkmaleUebernahme> BetroffeneFelder { get; private set; }

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="MasMerkmalUebernahmeElemente"/> Klasse.
        /// </summary>
        public MasMerkmalUebernahmeElemente()
        {
            // The list is filled in this local and assigned to BetroffeneFelder only after the
            // last Add. The property therefore stays null until the whole sequence is built, and
            // because the setter is private, only this constructor assigns it.
            var betroffeneFelder = new List<IArtikelMerkmaleUebernahme>();

            // Aufzählung Beginn //

            // agru
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeBranche());
            // The agru block starts with ArtikelMerkmaleUebernahmeBranche at index 0, so this
            // entry lands at index 1, and the block's 20 entries occupy indices 0 to 19.
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeEdiartikel());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeErlebnis());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeFedas());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeFkat());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeFerl());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeFhpt());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeFunt());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeGroessengang());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeLiBez());
            // Add performs no duplicate check, so adding the same handler type a second time would
            // place two separate instances in the list.
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeLieferant());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeMemo());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeRisiko());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeSaison());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeSchaufensterartikel());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeTrademark());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeUrsprungsland());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeValuta());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeWarengruppe());
            // Last agru entry, at index 19; an agru handler added below this line would take index
            // 20 and push every aaus and attr entry one position back.
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeBevorzugterLieferant());

            // aaus
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeAbsatz());
            // The aaus block begins with ArtikelMerkmaleUebernahmeAbsatz at index 20, directly
            // after the 20 agru entries, so this entry sits at index 21.
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeAbschlag());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeBildname());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeEigenschaft1());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeEigenschaft2());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeFarbe());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeForm());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeFutter());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeKatalognummer());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeLagernummer());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeLagerplatz());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeLiAnr());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeMaterial());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeMaxIndex());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeMinIndex());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeNosAktiv());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeOnlineArtikel());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmePostIt());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeSohle());
            // Last aaus entry, at index 39, closing the second block of 20 entries.
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeWeite());

            // attr
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeBildId());
            // The attr block opens with ArtikelMerkmaleUebernahmeBildId at index 40, so this entry
            // is at index 41; attr holds 61 entries, at indices 40 to 100.
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeEvEinheit());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeExportS24());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeFarbBez());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeFarbEas());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeFarbId());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeGeschlecht());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeHerstArtNr());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeKatalogBez());
            // The Key handlers are not kept together: this run continues through KeyWass, while
            // further Key handlers such as KeyNaen and KeyServ appear later in the block.
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeKeyAnla());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeKeyBrei());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeKeyEinl());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeKeyHoch());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeKeyOfar());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeKeyOKat());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeKeyOMat());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeKeyTief());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeKeyWass());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeLiefArtNr());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeMatrBez());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeMatrId());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeNoeiEigenschaft());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeNosFaehig());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeOeas());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeOfedas());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeOss());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeProspekt());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeTls());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeVLand());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeWeiteBez());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeWeiteId());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeWwsIdend());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeZugabe());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeZugabeFaehig());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeVerschluss());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeSchopfair24());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeWasserdicht());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeWechselfussbett());
            // Second run of Key handlers, KeyNaen to KeyStkz, at indices 78 to 84.
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeKeyNaen());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeKeyNama());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeKeyNapl());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeKeyNapr());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeKeyNave());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeKeyKond());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeKeyStkz());            
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeKeinEtikett());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeFestpreis());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeEkAbwicklung());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeVedesLieferantenAnr());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeSortierung());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeWerbeartikel());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeGrosshandel());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeVertriebsstatus());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeWerbemittel());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeLieferzeit());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeBestandDemo());
            // KeyServ and KeyVart, at indices 96 and 97, form a third run of Key handlers,
            // separate from the two earlier runs.
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeKeyServ());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeKeyVart());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeMasse());
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeArtikelOhneBestand());
            // Final entry, at index 100, so the finished list holds 101 handlers; a handler
            // appended after this line would become the last element at index 101.
            betroffeneFelder.Add(new ArtikelMerkmaleUebernahmeKassenService());

            // Aufzählung Ende //

            BetroffeneFelder = betroffeneFelder;
        }
    }
}
