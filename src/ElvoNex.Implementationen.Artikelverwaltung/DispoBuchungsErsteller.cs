/*
 * Turns the open dispositions of one article into at most one DispoPlus booking. The header takes
 * order number, delivery date and print flags from the DispoInfo, and keys, product group and
 * currency from the article. Each open disposition becomes one position with its quantity and
 * prices. ErstelleBuchung first stores its arguments in fields that every later step reads, so the
 * helpers only work after that call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public class DispoBuchungsErsteller : IDispoBuchungsErsteller
    {
        private ServerParameter _ServerParameter;
        private Artikeldaten _Artikel;
        private DispoInfo _DispoInfo;

        /// <summary>
        /// These fields are overwritten by each ErstelleBuchung call, so an instance holds the
        /// state of one call at a time; _Buchungen is a new list on every call.
        /// </summary>
        private IList<BuchungDispoPlus> _Buchungen;
        private IList<Abes> _OffeneDispos;

        /// <summary>
        /// Returns an empty list, not null, when offeneDispos is null or empty; otherwise the list
        /// holds exactly one booking with one position per open disposition.
        /// </summary>
        public IList<BuchungDispoPlus> ErstelleBuchung(ServerParameter parameter, IList<Abes> offeneDispos, Artikeldaten artikel, DispoInfo dispoInfo)
        {
            _Initialisiere(parameter, offeneDispos, artikel, dispoInfo);
            _ErstelleBuchungen();
            return this._Buchungen;
        }

        private void _Initialisiere(ServerParameter parameter, IList<Abes> offeneDispos, Artikeldaten artikel, DispoInfo dispoInfo)
        {
            this._ServerParameter = parameter;
            _OffeneDispos = offeneDispos;
            _Artikel = artikel;
            _DispoInfo = dispoInfo;
            _Buchungen = new List<BuchungDispoPlus>();
        }

        private void _ErstelleBuchungen()
        {
            if (_SindOffeneDisposVorhanden() == false)
            {
                return;
            }

            var buchung = ErstelleNeueDispoPlus();
            _ErstelleDispositionen(buchung);
            _Buchungen.Add(buchung);
        }

        private bool _SindOffeneDisposVorhanden()
        {
            return _OffeneDispos != null && _OffeneDispos.Any();
        }

        /// <summary>
        /// Public, but it reads _DispoInfo, _Artikel and _ServerParameter, so ErstelleBuchung must
        /// have set them first. Each print flag becomes false when DruckVorgabe is null. Positions
        /// starts empty and is filled by _ErstelleDispositionen.
        /// </summary>
        public BuchungDispoPlus ErstelleNeueDispoPlus()
        {
            var waehrung = _ErmittleWaehrung();

            var neueBuchung = new BuchungDispoPlus()
            {
                Bestellnummer = _DispoInfo.BestellNummer,
                KeyAgru = _Artikel.Grunddaten.agru_key_agru,
                KeyAaus = _Artikel.Ausfuehrung.aaus_key_aaus,
                Warengruppe = _Artikel.Grunddaten.agru_warengrp,
                Liefertermin = _DispoInfo.Liefertermin,
                Parameter = _ServerParameter,
                Waehrung = waehrung,
                DruckeKarteiKarte = _DispoInfo.DruckVorgabe != null && _DispoInfo.DruckVorgabe.Karteikarte,
                DruckeLieferschein = _DispoInfo.DruckVorgabe != null && _DispoInfo.DruckVorgabe.Lieferschein,
                DruckeEtikett = _DispoInfo.DruckVorgabe != null && _DispoInfo.DruckVorgabe.Etikett,
                Positionen = new List<BuchungDispoPlusPosition>()
            };

            return neueBuchung;
        }

        private string _ErmittleWaehrung()
        {
            // Only the article's first price entry sets the currency, even if entries exist for
            // several branches; with no entries the currency is null.
            var preisPosition = _Artikel.Artikelpreise.Preise.FirstOrDefault();

            return preisPosition != null ? preisPosition.Ek.arek_ek_waer : null;
        }

        private void _ErstelleDispositionen(IBuchungDispoPlus buchung)
        {
            foreach (Abes offeneDispo in _OffeneDispos)
            {
                buchung.Positionen.Add(_ErstelleDispoPosition(offeneDispo));
            }
        }

        private BuchungDispoPlusPosition _ErstelleDispoPosition(Abes offeneDispo)
        {
            // The quantity is the open dispo amount passed through Convert.ToInt32; if that field
            // is a fractional type, it is rounded to the nearest integer with halves going to
            // even, so 2.5 gives 2.
            var dispoPosition = new BuchungDispoPlusPosition
            {
                KeyFili = offeneDispo.abes_key_fili,
                PosRef = offeneDispo.abes_pos_ref,
                Menge = Convert.ToInt32(offeneDispo.abes_m_dispo)
            };

            this._SetzePreiseIn(dispoPosition, offeneDispo);

            return dispoPosition;
        }

        private void _SetzePreiseIn(BuchungDispoPlusPosition position, Abes offeneDispo)
        {
            // Prices are looked up by the disposition's branch key and position reference. When
            // none is found, the position keeps its default price values and is still added to the
            // booking.
            var preisPosition = _Artikel.Artikelpreise.ErmittleArtikelpreisFuer(offeneDispo.abes_key_fili, offeneDispo.abes_pos_ref);

            if (preisPosition == null)
            {
                return;
            }

            // Missing nullable purchase values and the target selling price become 0; EkKosten and
            // VkAktBrutto are copied as they are.
            position.EkLief = preisPosition.Ek.arek_ek_lief ?? 0;
            position.Kurs = preisPosition.Ek.arek_kurs ?? 0;
            position.EkNetto = preisPosition.Ek.arek_netto ?? 0;
            position.EkBrutto = preisPosition.Ek.arek_brutto ?? 0;
            position.EkKosten = preisPosition.Ek.arek_kosten;
            position.VkAktBrutto = preisPosition.Vk.arvk_vk_akt;
            position.VkSollBrutto = preisPosition.Vk.arvk_vk_soll ?? 0;
        }
    }
}
