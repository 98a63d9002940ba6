/*
 * Builds a new Aaus record from a Brie for the caller's mandant after checking that neither
 * argument is null. Attribute codes are copied with empty values turned into null, while their
 * descriptions are copied unchanged. The record is stamped with the current time and editor and
 * marked as new.
 */
using System;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class AausAusBrieErsteller : IAausAusBrieErsteller
    {
        public Aaus Erstelle( ServerParameter serverParameter, string bildname, Brie brie )
        {
            // This runs first, so a null brie fails with ArgumentException before the initializer
            // below reads any of its fields.
            _Initialisiere( serverParameter, brie );

            return new Aaus
                   {
                       aaus_mandant = serverParameter.Mandant,
                       aaus_key_agru = brie.brie_key_agru,
                       aaus_key_aaus = brie.brie_key_aaus,
                       aaus_farbe = _HoleWertOderNull( brie.brie_farb_farbe ),
                       aaus_farbbez = brie.brie_farb_bez,
                       aaus_form = _HoleWertOderNull( brie.brie_form_form ),
                       aaus_formbez = brie.brie_form_bez,
                       aaus_futter = _HoleWertOderNull( brie.brie_futt_futter ),
                       aaus_futtbez = brie.brie_futt_bez,
                       aaus_lianr = _HoleWertOderNull( brie.brie_hersteller_anr ),
                       aaus_absa = _HoleWertOderNull( brie.brie_absa_absa ),
                       aaus_absabez = brie.brie_absa_bez,
                       aaus_matr = _HoleWertOderNull( brie.brie_matr_matr ),
                       aaus_matrbez = brie.brie_matr_bez,
                       aaus_onlineartikel = brie.brie_onlineartikel,
                       aaus_sohle = _HoleWertOderNull( brie.brie_sohl_sohle ),
                       aaus_sohlebez = brie.brie_sohl_bez,
                       aaus_weite = _HoleWertOderNull( brie.brie_weit_weite ),
                       aaus_imp_art = string.Empty,
                       aaus_anlagedatum = DateTime.Now,
                       aaus_bild_name = bildname,
                       aaus_editor = serverParameter.Editor,
                       aaus_editdat = DateTime.Now,
                       Status = ElementStatus.New
                   };
        }

        /// <summary>
        /// Both null and "" become null, while other strings pass through: "" gives null, " " stays
        /// " ", "12" stays "12".
        /// </summary>
        private string _HoleWertOderNull( string wert )
        {
            if ( ! String.IsNullOrEmpty( wert ) )
            {
                return wert;
            }

            return null;
        }

        private void _Initialisiere( ServerParameter serverParameter, Brie brie )
        {
            if ( serverParameter == null ) throw new ArgumentException( "serverParameter" );
            if ( brie == null ) throw new ArgumentException( "brie" );
        }
    }
}
