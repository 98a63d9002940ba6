/*
 * Maps Brie fields onto an ArtikelNummerErstellerParameter for ErstelleArtikelNrAus.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge {
    public class NachArtikelNummerErstellerParameterUmsetzer : INachArtikelNummerErstellerParameterUmsetzer {

        #region INachArtikelNummerErstellerParameterUmsetzer Member

        public ArtikelNummerErstellerParameter SetzeUm(Brie brie) {
            // Laufenden_Nr is always 0 here, and brie_sais_sais is converted to a nullable int.
            // The other fields are assigned directly.
            var parameter = new ArtikelNummerErstellerParameter() {
                Farbe = brie.brie_farb_farbe,
                Material = brie.brie_matr_matr,
                Form = brie.brie_form_form,
                Weite = brie.brie_weit_weite,
                Absatz = brie.brie_absa_absa,
                Futter = brie.brie_futt_futter,
                Sohle = brie.brie_sohl_sohle,
                Erlebnis = brie.brie_erle_erlebnis,
                Saison = (int?)brie.brie_sais_sais,
                Warengruppen = brie.brie_warengrp,
                Laufenden_Nr = 0
            };
            return parameter;
        }

        #endregion
    }
}
