/*
 * Builds a new Attr from a Brie and the server parameters after checking that neither is null. It
 * copies the matching Brie fields and turns empty strings into null for two of them. It then
 * stamps the editor and the current local time and marks the record with the status Neu.
 */
using System;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class AttrAusBrieErsteller : IAttrAusBrieErsteller
    {
        public Attr Erstelle(ServerParameter serverParameter, Brie brie)
        {
            // Throws ArgumentException, with the parameter name as its message, before any field
            // is read.
            _Initialisiere(serverParameter, brie);

            // The colour and material descriptions come from the brie_original_* fields, not from
            // any other description fields.
            var zuErgebnen = new Attr
            {
                attr_mandant = serverParameter.Mandant,
                attr_key_agru = brie.brie_key_agru,
                attr_key_aaus = brie.brie_key_aaus,

                attr_festpreis = brie.brie_festpreis,
                attr_kein_etikett = brie.brie_kein_etikett,

                attr_key_serv = brie.brie_key_serv,
                attr_key_kond = brie.brie_key_kond,

                attr_farb_bez = brie.brie_original_fabbez,
                attr_matr_bez = brie.brie_original_matrbez,

                attr_sortiert = brie.brie_sortiert,
                attr_key_stkz = brie.brie_key_stkz,
                attr_vedes_lieferantenanr = brie.brie_vedes_anr,
                attr_werbemittel = _HoleWertOderNull(brie.brie_werbemittel),
                attr_ek_abwicklung = _HoleWertOderNull(brie.brie_ek_abwicklung),

                attr_editor = serverParameter.Editor,
                attr_editdat = DateTime.Now,
                Status = ElementStatus.Neu
            };

            return zuErgebnen;
        }

        private String _HoleWertOderNull(String wert)
        {
            // Both null and "" come back as null, so attr_werbemittel and attr_ek_abwicklung never
            // hold an empty string.
            return String.IsNullOrEmpty(wert)
                ? null
                : wert;
        }

        private void _Initialisiere(ServerParameter serverParameter, Brie brie)
        {
            if (serverParameter == null)
            {
                throw new ArgumentException(nameof(serverParameter));
            }

            if (brie == null)
            {
                throw new ArgumentException(nameof(brie));
            }
        }
    }
}
