/*
 * A dictionary keyed by list reference that the constructor fills with sixteen fixed column
 * definitions; ErmittleFehlendeDefinitionen then compares it with the Ferg rows of a list to find
 * the columns still missing.
 */
using System.Collections.Generic;
using System.Linq;

namespace GlobaleDefinitionen.Auswertung.Listen
{
    /// <summary>Die Spalten der Marktplatzpreis-Liste (Listentyp MPPA) nach Listenreferenz (ferg_listenreferenz).</summary>
    public class MppaListenDefinitionen : Dictionary<int, ListenDefinition>
    {
        /// <summary>
        /// Keys 1 to 16 are added in order; a repeated key would make Add throw, so each reference
        /// must stay unique.
        /// </summary>
        public MppaListenDefinitionen()
        {
            _Fuege(1, "agru_anr", "ArtikelNr", "Artikelnummer");
            _Fuege(2, "aaus_farbe", "Farbe", "Text");
            _Fuege(3, "agru_warengrp", "Warengruppe", "Text");
            _Fuege(4, "agru_limod", "Lieferantenmodell", "Text");
            _Fuege(5, "mapl_bezeichnung", "Marktplatz", "Text");
            _Fuege(6, "mpap_bestand", "Bestand", "Text");
            _Fuege(7, "mpap_ek_brutto", "EkBrutto", "Dezimal");
            _Fuege(8, "mpap_ek_netto", "EkNetto", "Dezimal");
            _Fuege(9, "mpap_vk_akt", "VkAkt", "Dezimal");
            _Fuege(10, "mpap_vk_mp", "VkMarktplatz", "Dezimal");
            _Fuege(11, "mpap_vk_neu", "VkNeu", "Dezimal");
            _Fuege(12, "mpap_kalkulation", "Kalkulation", "Dezimal");
            _Fuege(13, "mpap_neu_kalkulation", "KalkulationNeu", "Dezimal");
            _Fuege(14, "mpap_aq_prozent", "Abverkaufsquote", "Dezimal");
            _Fuege(15, "mpap_prof_prozent", "Profitability", "Dezimal");
            _Fuege(16, "aaus_bild_name", "Bild", "Text");
        }

        /// <summary>Die Definitionen, zu denen die Liste keine Spalte hat.</summary>
        public Dictionary<int, ListenDefinition> ErmittleFehlendeDefinitionen(IEnumerable<Ferg> fergListe)
        {
            // The ferg_listenreferenz values are cast to int to match the dictionary keys; for
            // example, Ferg rows with references 1, 2 and 5 leave keys 3, 4 and 6 to 16 in the
            // result.
            var vorhanden = fergListe.Select(x => (int)x.ferg_listenreferenz).ToList();
            return this.Where(x => !vorhanden.Contains(x.Key)).ToDictionary(x => x.Key, x => x.Value);
        }

        private void _Fuege(int listenreferenz, string feldname, string resourceKey, string anzeigetyp)
        {
            Add(listenreferenz, new ListenDefinition { Feldname = feldname, ResourceKey = resourceKey, Anzeigetyp = anzeigetyp });
        }
    }
}
