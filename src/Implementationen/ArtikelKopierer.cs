/*
 * Turns loaded article data into a new unsaved article by editing the passed object in place and
 * returning it. Keys are cleared, and fields that must not carry over are reset or given the
 * current editor and time. Prices are reduced to the latest valid set, and every part is marked
 * Hinzugefuegt. The editor comes from the ServerParameter stored in a field for the helpers, and
 * the clock comes from the replaceable AktuellesDatum delegate. Null input returns null without
 * touching the stored parameter.
 */
using System;
using System.Linq;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class ArtikelKopierer : IArtikelKopierer
    {
        private ServerParameter _ServerParameter;

        public Artikeldaten Kopiere(ServerParameter parameter, Artikeldaten artikeldaten, bool onlineArtikelUebernehmen = false)
        {
            if (artikeldaten == null)
            {
                return null;
            }

            // Stored before the helper calls because several of them read the editor from it.
            _ServerParameter = parameter;

            _SetzeKeysZurueck(artikeldaten);
            _SetzeNichtZuKopierendeWerteZurueck(artikeldaten, onlineArtikelUebernehmen);
            _KopiereNurAktuellePreise(artikeldaten);
            _SetzeStatusAufHinzugefuegt(artikeldaten);

            return artikeldaten;
        }

        private void _SetzeNichtZuKopierendeWerteZurueck(Artikeldaten artikeldaten, bool onlineArtikelUebernehmen)
        {
            _SetzeGrunddatenZurueck(artikeldaten);
            _SetzeAusfuehrungZurueck(artikeldaten, onlineArtikelUebernehmen);
            _SetzeAttributeZurueck(artikeldaten);
            _SetzeGroessenZurueck(artikeldaten);
        }

        private void _SetzeGroessenZurueck(Artikeldaten artikeldaten)
        {
            // Sizes are not copied, so the new article starts without a size list.
            artikeldaten.AeanGroessenListe = null;
        }

        private void _SetzeAttributeZurueck(Artikeldaten artikeldaten)
        {
            artikeldaten.Attribute.attr_export_schuhe24 = false;
            artikeldaten.Attribute.attr_nos_faehig = false;
            artikeldaten.Attribute.attr_bild_id = null;
            artikeldaten.Attribute.attr_eveinheit = null;
            artikeldaten.Attribute.attr_wwsident = null;
            artikeldaten.Attribute.attr_editor = _ServerParameter.Editor;
            artikeldaten.Attribute.attr_editdat = AktuellesDatum();
        }

        private void _SetzeAusfuehrungZurueck(Artikeldaten artikeldaten, bool onlineArtikelUebernehmen)
        {
            artikeldaten.Ausfuehrung.aaus_nos_aktiv = false;
            artikeldaten.Ausfuehrung.aaus_nos_mindestmenge = 0;
            artikeldaten.Ausfuehrung.aaus_ordernr = null;
            artikeldaten.Ausfuehrung.aaus_war_eing_dat = null;
            artikeldaten.Ausfuehrung.aaus_noos_nl = false;
            // The online flag survives only when the caller passes onlineArtikelUebernehmen as
            // true.
            if (!onlineArtikelUebernehmen)
            {
                artikeldaten.Ausfuehrung.aaus_onlineartikel = false;
            }
            artikeldaten.Ausfuehrung.aaus_imp_art = "";
            artikeldaten.Ausfuehrung.aaus_anlagedatum = AktuellesDatum();
            artikeldaten.Ausfuehrung.aaus_editor =_ServerParameter.Editor;
            artikeldaten.Ausfuehrung.aaus_editdat = AktuellesDatum();
            artikeldaten.Ausfuehrung.aaus_herst_anr = null;
            artikeldaten.Ausfuehrung.aaus_aktion = null;
        }

        private void _SetzeGrunddatenZurueck(Artikeldaten artikeldaten)
        {
            artikeldaten.Grunddaten.agru_edi_artikel = false;
            artikeldaten.Grunddaten.agru_anlagedatum = AktuellesDatum();
            artikeldaten.Grunddaten.agru_editor = _ServerParameter.Editor;
            artikeldaten.Grunddaten.agru_editdat = AktuellesDatum();
        }

        private void _SetzeKeysZurueck(Artikeldaten artikeldaten)
        {
            // Keys are set to zero so the copy carries none of the source article's keys.
            artikeldaten.ArtikelnummerHatSichGeaendert = true;
            artikeldaten.Grunddaten.agru_key_agru = 0;
            artikeldaten.Ausfuehrung.aaus_key_aaus = 0;
            artikeldaten.Ausfuehrung.aaus_key_agru = 0;
        }

        private void _KopiereNurAktuellePreise(Artikeldaten artikeldaten)
        {
            // Prices dated later than now are ignored when finding the latest date. For example,
            // with prices from last month, last week and next month, last week's date wins.
            var gueltigePreise = artikeldaten.Preise.Where(x => x.Vk.arvk_ab <= AktuellesDatum());
            var letztesPreisdatum = gueltigePreise.Max(x => x.Vk.arvk_ab);

            // Keeps every price with exactly that date unless it is both branch-specific
            // (arvk_key_fili above zero) and a promotion (arvk_aktion above zero). General prices
            // and non-promotion branch prices stay.
            var aktuellePreise = artikeldaten.Preise.Where(x=>x.Vk.arvk_ab == letztesPreisdatum
                                                              && (x.Vk.arvk_key_fili <= 0 || !(x.Vk.arvk_aktion > 0))).ToList();
            foreach (PreisPosition p in aktuellePreise)
            {
                _PassePreiseAn(p);
            }

            // The filtered, adjusted positions become the new Artikelpreise.Preise collection.
            artikeldaten.Artikelpreise.Preise = new System.Collections.ObjectModel.ObservableCollection<PreisPosition>(aktuellePreise);

        }

        private void _PassePreiseAn(PreisPosition p)
        {
            _PasseEkAn(p);
            _PasseVkAn(p);

            p.Status = ElementStatus.Hinzugefuegt;
        }

        private void _PasseVkAn(PreisPosition p)
        {
            // Copied prices start today at midnight and the promotion flag is cleared, while the
            // evaluation price takes the current selling price.
            p.Vk.arvk_ab = AktuellesDatum().Date;
            p.Vk.arvk_editor = _ServerParameter.Editor;
            p.Vk.arvk_editdat = AktuellesDatum();
            p.Vk.arvk_aktion = 0;
            p.Vk.arvk_vk_auswert = p.Vk.arvk_vk_akt;
            p.Vk.Status = ElementStatus.Hinzugefuegt;
        }

        private void _PasseEkAn(PreisPosition p)
        {
            p.Ek.arek_ab = AktuellesDatum().Date;
            p.Ek.arek_editor = _ServerParameter.Editor;
            p.Ek.arek_editdat = AktuellesDatum();
            p.Ek.Status = ElementStatus.Hinzugefuegt;
        }

        private void _SetzeStatusAufHinzugefuegt(Artikeldaten artikeldaten)
        {
            artikeldaten.Status = ElementStatus.Hinzugefuegt;
            artikeldaten.Grunddaten.Status = ElementStatus.Hinzugefuegt;
            artikeldaten.Ausfuehrung.Status = ElementStatus.Hinzugefuegt;
            artikeldaten.Ausfuehrung.BildStatus = ElementStatus.Hinzugefuegt;
            artikeldaten.Attribute.Status = ElementStatus.Hinzugefuegt;
        }

        /// <summary>
        /// Public delegate for the current time. Every timestamp in the copy comes from it, so
        /// replacing it fixes the clock for all of them.
        /// </summary>
        public Func<DateTime> AktuellesDatum = () => DateTime.Now;
    }
}
