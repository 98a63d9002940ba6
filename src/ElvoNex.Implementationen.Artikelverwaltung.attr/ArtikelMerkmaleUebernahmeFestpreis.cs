/*
 * Copies attr_festpreis into artikel.Attribute. When the stored value ends up true, every price
 * position with both Vk and Ek and a positive arvk_vk_redu loses its reduction, gets dates set to
 * now and is marked new, and attr_zugabe is switched off. The article and the timestamp are kept
 * in fields, so the helpers depend on _UebernehmeAttr filling them first.
 */
using System;
using System.Linq;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Artikelverwaltung;
using Implementationen;

namespace ElvoNex.Implementationen.Artikelverwaltung.attr
{
    public class ArtikelMerkmaleUebernahmeFestpreis : ArtikelMerkmaleUebernahmeAttr
    {
        private readonly IPreisPositionsBerechner _PreisPositionsBerechner;
        /// <summary>
        /// Set at the start of each call, and every helper reads the article through it.
        /// </summary>
        protected Artikel _Artikel;
        /// <summary>
        /// Taken once per call, so all changed positions share one timestamp.
        /// </summary>
        protected DateTime _Abdatum;

        public override string Feldname()
        {
            return "attr_festpreis";
        }

        public ArtikelMerkmaleUebernahmeFestpreis()
            : this(new PreisPositionsBerechner())
        {
        }

        public ArtikelMerkmaleUebernahmeFestpreis(IPreisPositionsBerechner preisPositionsBerechner)
        {
            _PreisPositionsBerechner = preisPositionsBerechner;
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            _UebernehmeArtikel(artikel);
            artikel.Attribute.attr_festpreis = _UebernehmeGeaenderten(artikel.Attribute.attr_festpreis, masArtikelUebersicht.attr_festpreis.Wert);

            // Checks the stored value after the assignment, so it reflects what
            // _UebernehmeGeaenderten returned rather than only the incoming value.
            if (_IstFestpreisGesetzt())
            {
                _Abdatum = DatumsBereitsteller.Jetzt();
                _PassePreiseUndDatumAn();

                if (_IstZugabeGesetzt()) _DeaktiviereZugabe();
            }
        }

        private void _UebernehmeArtikel(Artikel artikel)
        {
            _Artikel = artikel;
        }

        private bool _IstFestpreisGesetzt()
        {
            return _Artikel.Attribute.attr_festpreis;
        }

        private bool _IstZugabeGesetzt()
        {
            return _Artikel.Attribute.attr_zugabe;
        }

        private void _DeaktiviereZugabe()
        {
            // Reached only after attr_festpreis was found true, so attr_zugabe becomes false while
            // that flag stays set.
            _Artikel.Attribute.attr_zugabe = !_Artikel.Attribute.attr_festpreis;
        }

        private void _PassePreiseUndDatumAn()
        {
            // Skips positions missing Vk or Ek, or with an arvk_vk_redu of zero or less. Positions
            // handled here get a redu of 0, so they fail this filter on later calls.
            var zuVeraenderndePreisePositionen = _Artikel.Preise.Where(x => x.Vk != null && x.Ek != null && x.Vk.arvk_vk_redu > 0).ToList();
            if (!zuVeraenderndePreisePositionen.Any())
            {
                return;
            }

            zuVeraenderndePreisePositionen.ForEach(x =>
            {
                _PreisPositionsBerechner.PreisPosition = x;
                x.Status = ElementStatus.Neu;
                x.Vk.Status = ElementStatus.Original;
                x.Vk.arvk_vk_redu = 0;
                x.Vk.arvk_ab = _Abdatum.Date;
                x.Vk.arvk_editdat = _Abdatum;
                x.Vk.arvk_editor = _ServerParameter.Editor;
                // A null or nonzero arvk_mond is replaced by arvk_vk_soll: null becomes soll, 5
                // becomes soll, and 0 stays 0.
                if (x.Vk.arvk_mond != 0 || !x.Vk.arvk_mond.HasValue)
                {
                    x.Vk.arvk_mond = x.Vk.arvk_vk_soll;
                }
                x.Ek.arek_ab = _Abdatum.Date;
                x.Ek.arek_editdat = _Abdatum;
                x.Ek.arek_editor = _ServerParameter.Editor;
                x.Ek.Status = x.Vk.Status;
            });

            // Cleared after the loop; with no matching positions, the early return leaves it as it
            // was.
            _PreisPositionsBerechner.PreisPosition = null;
        }
    }
}
