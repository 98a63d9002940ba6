/*
 * Applies edits from article overview rows back to article objects, for only those fields a caller
 * selected. UebernehmeFeldListe must run first: it builds BetroffeneFelder from lowercased field
 * names with the prefixes agru_, aaus_, attr_ or containing mapl_. Uebernehme then looks up a
 * per-field handler from the injected element set by its Feldname and lets it copy the value.
 * After that it writes changed marketplace activity flags into the article. The field list is
 * shared state between the two calls, so one instance carries one selection at a time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ElvoNex.GlobaleDefinitionen;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public class MasMerkmalAenderungsUebernehmer : IMasMerkmalAenderungsUebernehmer
    {
        private readonly IMasMerkmalUebernahmeElemente _MasMerkmalUebernahmeElemente;

        /// <summary>
        /// The parameterless constructor uses the default handler set; the other constructor takes
        /// any handler set, for example in tests.
        /// </summary>
        public MasMerkmalAenderungsUebernehmer() : this(new MasMerkmalUebernahmeElemente())
        {
        }

        public MasMerkmalAenderungsUebernehmer(IMasMerkmalUebernahmeElemente masMerkmalUebernahmeElemente)
        {
            _MasMerkmalUebernahmeElemente = masMerkmalUebernahmeElemente;
        }

        /// <summary>
        /// Stays null until UebernehmeFeldListe runs, and each call to it replaces the list.
        /// </summary>
        public List<string> BetroffeneFelder { get; private set; }

        /// <summary>
        /// When true, the season field agru_key_saison is skipped even if it was selected.
        /// </summary>
        public bool
            OhneSais { get; set; }

        public void UebernehmeFeldListe(IList<string> feldliste)
        {
            BetroffeneFelder = new List<string>();
            foreach (string feldletzten in feldliste)
            {
                // Lowercasing means handler Feldname values must be lowercase to match, because
                // the lookup in _UebernehmeMerkmalAenderung uses exact equality.
                string feld = feldletzten.ToLower();
                _UebernehmeGewuenschteFelder("agru_", feld);
                _UebernehmeGewuenschteFelder("aaus_", feld);
                _UebernehmeGewuenschteFelder("attr_", feld);
                // Marketplace entries are added as the whole lowercased entry, unsplit, and unlike
                // prefixed fields they are not checked for duplicates.
                _UebernehmeGeaenderteMarktplaetze(feld);
            }
        }

        
        public Artikel Uebernehme(ServerParameter serverParameter, Artikel artikel, MasArtikelUebersicht masArtikelUebersicht,   IList<Mapl> marktPlatzeDesArtikels)
        {
            _UebernehmeMerkmalAenderung(serverParameter, artikel, masArtikelUebersicht);
            _UebernehmeMarktplaetzeAenderung(artikel, masArtikelUebersicht, marktPlatzeDesArtikels);
            return artikel;
        }

        private void _UebernehmeMerkmalAenderung(ServerParameter serverParameter, Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            // Guards the required call order: Uebernehme before UebernehmeFeldListe ends here with
            // a DataException.
            if (BetroffeneFelder == null) throw new DataException("Eigenschaft BetroffeneFelder ist nicht Initialisiert.");

            foreach (var feld in BetroffeneFelder.Where(x=>!OhneSais || !x.Equals("agru_key_saison")))
            {
                // Selected names with no matching handler are ignored silently, and so is a failed
                // lookup.
                IArtikelMerkmaleUebernahme übernehmeInfo = _MasMerkmalUebernahmeElemente.BetroffeneFelder.FirstOrDefault(x => x.Feldname() == feld);
                übernehmeInfo?.Uebernehme(serverParameter, artikel, masArtikelUebersicht);
            }
        }

        private void _UebernehmeMarktplaetzeAenderung(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht, IList<Mapl> marktPlatzeDesArtikels)
        {
            // Marketplaces are processed only if at least one selected field contains mapl_.
            if (!BetroffeneFelder.Any(x => x.Contains("mapl_"))) return;
            _InitialisiereMarktplaetzeInArtikel(artikel);
            _TrageMarktplaetzeInArtikelEin(artikel, masArtikelUebersicht, marktPlatzeDesArtikels);
        }

        private void _InitialisiereMarktplaetzeInArtikel(Artikel artikel)
        {
            if (artikel.Marktplaetze == null) artikel.Marktplaetze = new Marktplaetze();
        }

        private void _TrageMarktplaetzeInArtikelEin(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht, IList<Mapl> marktPlatzeDesArtikels)
        {
            // Marketplaces marked Abgebildet are skipped; the overview service sets that status on
            // marketplaces it loaded unchanged.
            foreach (Marktplatz marktplatz in masArtikelUebersicht.Marktplaetze.Where(marktplatz => marktplatz.Status != ElementStatus.Abgebildet))
            {
                // A marketplace with no stored record for this article counts as inactive, so
                // switching it on in the overview is treated as a change.
                Mapl marktPlatzDesArtikels = marktPlatzeDesArtikels.FirstOrDefault(m => m.mapl_key_mapl == marktplatz.mapl_key_mapl) ?? new Mapl
                {
                    mapl_aktiv = false
                };

                // Only a change in the active flag is written. For example, stored active and
                // overview inactive differ, so the overview entry replaces the article's entry
                // under that key.
                if (marktPlatzDesArtikels.mapl_aktiv != marktplatz.mapl_aktiv)
                {
                    artikel.Marktplaetze[marktplatz.mapl_key_mapl] = marktplatz;
                    // New and Deleted articles keep their status, so that a marketplace edit does
                    // not turn them into a plain modification.
                    if (artikel.Status != ElementStatus.New && artikel.Status != ElementStatus.Deleted) artikel.Status = ElementStatus.Modified;
                }
            }
        }

        private void _UebernehmeGewuenschteFelder(string tab, string felder)
        {
            if (!felder.Contains(tab)) return;
            // Parts are not trimmed. In "agru_a, attr_b" the second part starts with a space,
            // fails the ordinal prefix test and is dropped.
            string[] felderListe = felder.Split(',');
            if (felderListe.Length <= 0) return;
            foreach (string feldletzten in felderListe)
            {
                // A part is added only if it starts with this call's prefix and is not already
                // listed. This is why calling the method once per prefix on the same entry
                // collects each field exactly once.
                if (feldletzten.StartsWith(tab, StringComparison.Ordinal) && !BetroffeneFelder.Contains(feldletzten)) BetroffeneFelder.Add(feldletzten);
            }
        }

        private void _UebernehmeGeaenderteMarktplaetze(string feld)
        {
            if (feld.Contains("mapl_"))
            {
                BetroffeneFelder.Add(feld);
            }
        }
    }
}
