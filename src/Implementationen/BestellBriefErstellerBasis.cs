/*
 * Builds one order letter (BestellBrief) for each pair of branch key and order number, using data
 * handed over once through Initialisiere. Initialisiere stores the collections, parameters, user
 * and report path, and creates a resource manager for the server language. ErstelleBrief must come
 * after it, because every later step reads those fields. ErstelleBrief filters the articles and
 * picks the branch. It then writes supplier data, positions and totals onto the articles, and
 * finally sets the report fields, including a localized detail title and the path of the
 * sub-report template.
 */
namespace Implementationen
{
    using System.Collections.Generic;

    using GlobaleDefinitionen;
    using System.Collections.ObjectModel;
    using GlobaleDefinitionen.Extensions;
    using ElvoNex.Resourcen;
    using System;
    using System.IO;
    using System.Linq;

    public class BestellBriefErstellerBasis : IBestellBriefErstellerBasis
    {
        /// <summary>
        /// Supplies the localized words for the detail title; it is created in Initialisiere from
        /// the server language.
        /// </summary>
        private IWinWaResourcenManager _ResourcenManager;

        private ServerParameter _ServerParameter;

        private BestellParameter _BestellParameter;

        private BestellMandant _Mandant;

        private ObservableCollection<BestellArtikel> _Artikel;

        private ObservableCollection<BestellFiliale> _Filialen;

        private ObservableCollection<Lfkn> _FilialKundennummern;

        private string _Benutzer;
        private string _ReportPfad;

        /// <summary>
        /// Must run before ErstelleBrief. The collections are kept by reference, so later changes
        /// the caller makes to them show up in letters built afterwards.
        /// </summary>
        public void Initialisiere(ServerParameter serverParameter,
                                 BestellParameter bestellParameter,
                                 BestellMandant mandant,
                                 ObservableCollection<BestellArtikel> artikel,
                                 ObservableCollection<BestellFiliale> filialen,
                                 ObservableCollection<Lfkn> filialKundennummern,
                                 string benutzer,
                                 string reportPfad)
        {
            this._ServerParameter = serverParameter;
            this._BestellParameter = bestellParameter;
            this._Artikel = artikel;
            this._Filialen = filialen;
            this._FilialKundennummern = filialKundennummern;
            this._Benutzer = benutzer;
            this._ReportPfad = reportPfad;
            this._Mandant = mandant;
            // serverParameter must not be null, because its Sprache is read here.
            this._ResourcenManager = WinWaResourcenManager.ErstelleResourcenManager(this._ServerParameter.Sprache);
        }

        /// <summary>
        /// A keyFili of 0 matches only articles whose KeyFili is 0, and it never matches a branch
        /// because the branch lookup skips key 0. In that case Filiale stays null and FilialKurz
        /// becomes empty.
        /// </summary>
        public BestellBrief ErstelleBrief(int keyFili,
                                          BestellKopf kopf,
                                          int bestellNr)
        {
            BestellBrief brief = new BestellBrief
            {
                Kopf = kopf,
                Mandanten = this._Mandant,
                Artikel = new List<BestellArtikel>(this._Artikel.Where(x => x.BestellNr == bestellNr && x.KeyFili == keyFili)),
                Filiale = this._Filialen.FirstOrDefault(y => y.KeyFili != 0 && y.KeyFili == keyFili),
                KeyFili = keyFili,
                Benutzer = this._Benutzer
            };
            this._SetzeLiefInfoBeimArtikelUndBildeSummen(brief, kopf);
            this._SetzeParameterFuerDenReport(brief);
            return brief;
        }

        private void _SetzeParameterFuerDenReport(BestellBrief brief)
        {
            brief.FilialweiseDrucken = this._BestellParameter.Filialweise;
            brief.AnschreibenDrucken = this._BestellParameter.DruckBestellBrief;
            brief.Sprache = this._ServerParameter.Sprache;
            // Joins branch number and short name with a space, so number 3 and short name Mitte
            // give "3 Mitte". Without a branch the value is empty.
            brief.FilialKurz = brief.FilialKurz = brief.Filiale != null ? string.Format("{0} {1}", brief.Filiale.Fili.fili_fili, brief.Filiale.Fili.fili_kurz) : string.Empty;
            brief.FilialKundenNr = this._ErmittleFilialkundennummerFuer(brief.Kopf.KeyLief, brief.KeyFili);
            brief.BestellbriefMitFilialadressen = this._BestellParameter.BestellbriefMitFilialadressen;
            // The client's short name is cleared only when the letter has articles, branch
            // addresses are switched on and a branch was found. Mandanten is the single client
            // object shared by all letters, so the cleared name stays on it for every later
            // letter.
            if (brief.Artikel != null && brief.Artikel.Any() && this._BestellParameter.BestellbriefMitFilialadressen && brief.Filiale != null)
            {
                brief.Mandanten.Mand.mand_kurz = "";
            }
            // Built after FilialKurz, because the title includes it.
            brief.DetailTitel = this._ErstelleDetailTitel(brief);
            // A null or blank report path leaves only the template file name.
            brief.SubReport = Path.Combine(String.IsNullOrWhiteSpace(this._ReportPfad) ? String.Empty : this._ReportPfad, this._ErmittelBestellbrief());
        }

        /// <summary>
        /// Picks one of four sub-report templates. The _VEDES variants are used when IposVedes is
        /// set. Within each pair, Artikelweise grouping gets the article-wise template and every
        /// other grouping gets the branch-wise one.
        /// </summary>
        private string _ErmittelBestellbrief()
        {
            if (this._ServerParameter.IposVedes)
            {
                if (this._BestellParameter.Gruppierung == BestellBriefGruppierung.Artikelweise)
                {
                    return "ArtikellisteSubReportArtikelweise_VEDES.trdx";
                }
                else
                {
                    return "ArtikellisteSubReportFilialweise_VEDES.trdx";
                }
            }
            else
            {
                if (this._BestellParameter.Gruppierung == BestellBriefGruppierung.Artikelweise)
                {
                    return "ArtikellisteSubReportArtikelweise.trdx";
                }
                else
                {
                    return "ArtikellisteSubReportFilialweise.trdx";
                }
            }
        }

        /// <summary>
        /// Returns the customer number the supplier keeps for this branch. It returns an empty
        /// string when the list is null or empty or no entry matches both keys, and the first entry
        /// wins when several match.
        /// </summary>
        private string _ErmittleFilialkundennummerFuer(int keyLief, int keyFili)
        {
            if (this._FilialKundennummern == null || !this._FilialKundennummern.Any())
                return string.Empty;

            var gefunden = this._FilialKundennummern.FirstOrDefault(x => x.lfkn_key_lief == keyLief && x.lfkn_key_fili == keyFili);

            if (gefunden == null)
                return string.Empty;

            return gefunden.lfkn_kundennummer;
        }

        /// <summary>
        /// Copies the header's supplier data onto each article and adds quantity and net purchase
        /// value to the letter's running totals. Positions are numbered from 1 only in branch-wise
        /// mode; otherwise Position keeps its previous value. For example, quantities 2 and 3 give
        /// GesamtMenge 5 and, branch-wise, positions 1 and 2.
        /// </summary>
        private void _SetzeLiefInfoBeimArtikelUndBildeSummen(BestellBrief brief, BestellKopf kopf)
        {
            short position = 1;

            foreach (var artikel in brief.Artikel)
            {
                artikel.FilialweiseDrucken = this._BestellParameter.Filialweise;
                artikel.KeyLief = kopf.KeyLief;
                artikel.LiefNr = kopf.LiefLief;
                artikel.LiefKurz = kopf.LiefKurz;
                artikel.LieferantIstVereinigung = kopf.LieferantIstVereinigung;

                brief.GesamtMenge += artikel.Menge;
                brief.GesamtWert += artikel.SummeEkNetto;

                if (this._BestellParameter.Filialweise)
                    artikel.Position = position++;
            }
        }

        /// <summary>
        /// Produces text like "&lt;Auftragsnummer&gt; 4711 / 3 Mitte &lt;vom&gt; &lt;long date&gt;
        /// &lt;an&gt; &lt;supplier&gt;", with the bracketed words taken from the resources.
        /// BestelltAm must have a value, otherwise Value throws. The date uses the long date
        /// pattern "D" of the current culture, and the supplier name is passed through
        /// WandleSonderZeichenInHtmlZeichenFuer.
        /// </summary>
        private string _ErstelleDetailTitel(BestellBrief brief)
        {
            return string.Format("{0} {1} / {2} {3} {4} {5} {6}",
                                 this._ResourcenManager["Auftragsnummer"],
                                 brief.AuftragsNr,
                                 brief.FilialKurz,
                                 this._ResourcenManager["vom"],
                                 brief.BestelltAm.Value.ToString("D"),
                                 this._ResourcenManager["an"],
                                 brief.LiefKurz.WandleSonderZeichenInHtmlZeichenFuer());
        }
    }
}
