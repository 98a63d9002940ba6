/*
 * Plain selection object for the NOS reorder, with no DataContract attributes: single keys and
 * texts for the search, two Keine… flags, a list of agru keys, a ferg key and a flag for proposals
 * only.
 */
using System.Collections.Generic;

namespace ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Abbildungen.NOSM
{
    /// <summary>Auswahl der NOS-Nachbestellung: Hersteller, Handelsmarke, Saison, Warengruppe, Filiale (0/null = alle).</summary>
    public class NosmFilterParameter
    {
        public int KeyLief { get; set; }
        public string Handelmarke { get; set; }
        public int KeySaison { get; set; }
        public string Warengruppe { get; set; }
        public int KeyFili { get; set; }
        public bool KeineHerstellerAusAutNos { get; set; }
        public bool KeineNosAktivenArtikel { get; set; }
        public IList<int> ListeKeyAgru { get; set; }
        public int KeyFerg { get; set; }
        public bool NurVorschlaege { get; set; }
    }
}
