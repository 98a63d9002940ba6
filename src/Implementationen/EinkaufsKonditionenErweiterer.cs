/*
 * Adds article-level condition groups to a supplier's purchase conditions, changing the passed
 * list in place. The work only happens when the list holds at least one active, unexpired,
 * supplier-wide entry with akek_key_raba 15. ErweitereUmKonditionsgruppen then groups those
 * entries by branch. For each branch it either updates the article's existing entries for
 * filterParameter.KeyAgru or, when there are none, creates copies carrying the requested
 * percentage. Finally one supplier-wide entry with a zero discount is removed from the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class EinkaufsKonditionenErweiterer : IEinkaufsKonditionenErweiterer
    {
        /// <summary>
        /// Holds the entries created by the last call when KeyAgru is 0. It is reset at the start
        /// of every call, so it is empty whenever the call returns early.
        /// </summary>
        public IList<Akek> Konditionsgruppen { get; private set; }

        /// <summary>
        /// Highest akek_lfdnr in the passed list. It is raised before each new entry, so new
        /// entries get consecutive numbers above all existing ones.
        /// </summary>
        private int _MaxLfdNr;

        public void ErweitereUmKonditionsgruppen(ServerParameter serverParameter, KonditionFilterParameter filterParameter, IList<Akek> einkaufsKonditionen)
        {
            _InitialisiereKonditionsgruppen();

            // Returns without any change for a null filter, a null or empty list, or a list
            // without a current supplier-wide group entry.
            if (!_PruefeParameter(filterParameter, einkaufsKonditionen))
                return;

            _TrageKonditionsgruppenEinFuer(serverParameter, filterParameter, einkaufsKonditionen);

            _EntferneKonditionsgruppeDesLieferanten(einkaufsKonditionen);
        }

        private void _InitialisiereKonditionsgruppen()
        {
            Konditionsgruppen = new List<Akek>();
        }

        private bool _PruefeParameter(KonditionFilterParameter filterParameter, IList<Akek> einkaufsKonditionen)
        {
            return filterParameter != null && einkaufsKonditionen != null && einkaufsKonditionen.Any() && _WirdKonditionsgruppeBenutzt(einkaufsKonditionen);
        }

        private bool _WirdKonditionsgruppeBenutzt(IEnumerable<Akek> einkaufsKonditionen)
        {
            // This uses the same filter as _GruppiereKonditionsgruppeDesLieferantenNachFilliale,
            // and the two must stay in step. Otherwise the check could pass for entries the
            // grouping never picks up. An entry without an end date counts as valid because null
            // becomes DateTime.MaxValue. An end date of today is still valid, since it is compared
            // with today's date without time.
            var konditionen = einkaufsKonditionen
                .Where(x => x.akek_aktiv
                            && !x.akek_buchungsrabatt
                            && x.akek_key_raba == 15
                            && !x.akek_bestnr.HasValue
                            && !x.akek_key_agru.HasValue
                            && ((x.akek_datum_bis ?? DateTime.MaxValue).CompareTo(DatumsHelper.JetztOhneUhrzeit()) >= 0
                                || !x.akek_datum_bis.HasValue))
                .ToList();

            return konditionen.Any();
        }

        private void _TrageKonditionsgruppenEinFuer(ServerParameter serverParameter, KonditionFilterParameter filterParameter, IList<Akek> einkaufsKonditionen)
        {
            // The maximum is taken over the whole list before any entries are added. Max never
            // sees an empty list here, because _PruefeParameter has already rejected one.
            _ErmittleMaxLfdNr(einkaufsKonditionen);
            // The groups are materialized, so adding entries to einkaufsKonditionen inside the
            // loop does not disturb the iteration.
            var gruppierteFilialen = _GruppiereKonditionsgruppeDesLieferantenNachFilliale(einkaufsKonditionen);

            foreach (var gruppierteFiliale in gruppierteFilialen)
            {
                // Looked up again for each branch from the growing list. Entries added for one
                // branch carry that branch's key, so they do not match another branch.
                var konditiongruppe = _ErmittleKonditionsgruppeDesArtikelsJeFiliale(gruppierteFiliale, filterParameter, einkaufsKonditionen);

                if (konditiongruppe == null || !konditiongruppe.ToList().Any())
                    _LegeNeueKonditionsgruppenDesArtikelsFuerDieFilialeAn(serverParameter, gruppierteFiliale.ToList(), filterParameter, einkaufsKonditionen);
                else
                    _AktualisiereKonditionsgruppenDesArtikelsFuerDieFiliale(serverParameter, konditiongruppe.ToList(), filterParameter);
            }
        }

        private void _ErmittleMaxLfdNr(IEnumerable<Akek> einkaufsKonditionen)
        {
            _MaxLfdNr = einkaufsKonditionen.Max(x => x.akek_lfdnr);
        }

        private IEnumerable<IGrouping<int?, Akek>> _GruppiereKonditionsgruppeDesLieferantenNachFilliale(IEnumerable<Akek> einkaufsKonditionen)
        {
            return einkaufsKonditionen
                .Where(x => x.akek_aktiv
                            && !x.akek_buchungsrabatt
                            && x.akek_key_raba == 15
                            && !x.akek_bestnr.HasValue
                            && !x.akek_key_agru.HasValue
                            && ((x.akek_datum_bis??DateTime.MaxValue).CompareTo(DatumsHelper.JetztOhneUhrzeit()) >= 0
                                || !x.akek_datum_bis.HasValue))
                            .OrderBy(x => x.akek_key_fili)
                            .GroupBy(x => x.akek_key_fili)
                            .ToList();
        }

        private IList<Akek> _ErmittleKonditionsgruppeDesArtikelsJeFiliale(IGrouping<int?, Akek> gruppierteFilialen, KonditionFilterParameter filterParameter,
            IEnumerable<Akek> einkaufsKonditionen)
        {
            // Unlike the supplier filter, this one requires akek_key_agru to equal the filter's
            // KeyAgru and akek_key_fili to equal the group's branch. A null branch key matches
            // only entries whose branch is also null.
            var konditiongruppe = einkaufsKonditionen
                .Where(x => x.akek_aktiv
                            && !x.akek_buchungsrabatt
                            && x.akek_key_raba == 15
                            && !x.akek_bestnr.HasValue
                            && x.akek_key_agru == filterParameter.KeyAgru
                            && x.akek_key_fili == gruppierteFilialen.Key
                            && ((x.akek_datum_bis ?? DateTime.MaxValue).CompareTo(DatumsHelper.JetztOhneUhrzeit()) >= 0
                                || !x.akek_datum_bis.HasValue))
                .ToList();

            return konditiongruppe;
        }

        private void _LegeNeueKonditionsgruppenDesArtikelsFuerDieFilialeAn(ServerParameter serverParameter,
            IEnumerable<Akek> gruppierteFilialen, KonditionFilterParameter filterParameter, IList<Akek> einkaufsKonditionen)
        {
            // If the filter has no group key, or a key of 0, no new entries are created for this
            // branch.
            if (!filterParameter.KeyKonditionsgruppe.HasValue || (filterParameter.KeyKonditionsgruppe != null && filterParameter.KeyKonditionsgruppe.Value == 0))
                return;

            _LegeNeueKonditionsgruppenAn(serverParameter, gruppierteFilialen, filterParameter, einkaufsKonditionen);
        }

        private void _LegeNeueKonditionsgruppenAn(ServerParameter serverParameter, IEnumerable<Akek> gruppierteFilialen,
            KonditionFilterParameter filterParameter, IList<Akek> einkaufsKonditionen)
        {
            foreach (var kontionsguppe in gruppierteFilialen)
            {
                var neueKonditionsgruppe = _ErstelleNeueKonditionsgruppeFuerDenArtikel(serverParameter, kontionsguppe, filterParameter);
                // Added to the caller's list, so the new entries reach the caller through the list
                // it passed in.
                einkaufsKonditionen.Add(neueKonditionsgruppe);

                // Only when KeyAgru is 0 are the new entries also reported through
                // Konditionsgruppen.
                if (filterParameter.KeyAgru == 0)
                    this.Konditionsgruppen.Add(neueKonditionsgruppe);
            }
        }

        private Akek _ErstelleNeueKonditionsgruppeFuerDenArtikel(ServerParameter serverParameter, Akek kontionsguppe, KonditionFilterParameter filterParameter)
        {
            // Copies supplier, branch, discount type, dates and further attributes from the
            // supplier-wide entry, but sets the filter's article key and percentage. For example,
            // with _MaxLfdNr at 7, two new entries get akek_lfdnr 8 and 9.
            var neueKonditionsgruppe = new Akek
            {
                akek_mandant = serverParameter.Mandant,
                akek_key_lief = kontionsguppe.akek_key_lief,
                akek_key_fili = kontionsguppe.akek_key_fili,
                akek_key_agru = filterParameter.KeyAgru,
                akek_key_raba = kontionsguppe.akek_key_raba,
                akek_aktiv = true,
                akek_additiv = kontionsguppe.akek_additiv,
                akek_anfang = kontionsguppe.akek_anfang,
                akek_beig = kontionsguppe.akek_beig,
                akek_key_sais = kontionsguppe.akek_key_sais,
                akek_warengrp = kontionsguppe.akek_warengrp,
                akek_rabatt = filterParameter.KonditionsgruppenProzent,
                akek_datum_von = kontionsguppe.akek_datum_von,
                akek_datum_bis = kontionsguppe.akek_datum_bis,
                akek_editor = serverParameter.Editor,
                akek_editdat = DatumsHelper.Jetzt(),
                akek_anlageeditor = serverParameter.Editor,
                akek_anlagedatum = DatumsHelper.Jetzt(),
                akek_lfdnr = ++_MaxLfdNr,
                Status = ElementStatus.Neu
            };

            return neueKonditionsgruppe;
        }

        private void _AktualisiereKonditionsgruppenDesArtikelsFuerDieFiliale(ServerParameter serverParameter, IEnumerable<Akek> konditionsgruppen, KonditionFilterParameter filterParameter)
        {
            // Only entries whose percentage differs are touched. When
            // MussKonditionsgruppeAngepasstWerden is false the percentage stays, yet editor, edit
            // date and status Bearbeitet are still set.
            foreach (var konditiongruppe in konditionsgruppen.Where(konditiongruppe => konditiongruppe.akek_rabatt != filterParameter.KonditionsgruppenProzent))
            {
                konditiongruppe.akek_rabatt = filterParameter.MussKonditionsgruppeAngepasstWerden ? filterParameter.KonditionsgruppenProzent : konditiongruppe.akek_rabatt;
                konditiongruppe.akek_editor = serverParameter.Editor;
                konditiongruppe.akek_editdat = DatumsHelper.Jetzt();
                konditiongruppe.Status = ElementStatus.Bearbeitet;
            }
        }

        private void _EntferneKonditionsgruppeDesLieferanten(IList<Akek> konditionen)
        {
            // Takes only the first supplier-wide entry with akek_key_raba 15 and a discount of
            // exactly 0, whatever its active flag or dates. Any further matches stay in the list.
            var konditionsgruppeDesLieferanten = konditionen.FirstOrDefault(x => x.akek_key_raba == 15
                                                                                 && !x.akek_key_agru.HasValue
                                                                                 && !x.akek_bestnr.HasValue
                                                                                 && x.akek_rabatt == 0);
            if (konditionsgruppeDesLieferanten != null)
                konditionen.Remove(konditionsgruppeDesLieferanten);
        }
    }
}
