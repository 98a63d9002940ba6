/*
 * Post-processes a fetched article result for a price action. Sales are cleared for articles with
 * zero stock, and negative stock is raised to zero. For actions with status 0, the articles are
 * then grouped by the action's display grouping through the injected grouper. Bearbeite numbers
 * articles that still have key 0, starting at 1. BearbeiteHinzugefuegteArtikel forces status 0 and
 * assigns consecutive keys from a value given by the caller. Every returned article is marked
 * Unveraendert. Both entry points keep the call's data in instance fields, so an instance holds
 * the state of one call at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class PmaArtikelErgebnisNachbearbeiter : IPmaArtikelErgebnisNachbearbeiter
    {
        private readonly IPreismodulArtikelGruppierer _ArtikelGruppierer;
        private Pmak _Aktion;
        private IList<PreismodulArtikel> _OrgDaten;
        private IList<PreismodulArtikel> _NeuDaten;

        public PmaArtikelErgebnisNachbearbeiter() : this(new PreismodulArtikelGruppierer())
        {
        }

        public PmaArtikelErgebnisNachbearbeiter(IPreismodulArtikelGruppierer artikelGruppierer)
        {
            _ArtikelGruppierer = artikelGruppierer;
        }

        public PreismodulArtikelErgebnis Bearbeite(Pmak aktion, PreismodulArtikelErgebnis artikelergebnis)
        {
            _PruefeParameter(aktion, artikelergebnis);

            // An empty list is returned untouched, with no grouping, key numbering or status
            // reset.
            if (!artikelergebnis.Daten.Any())
                return artikelergebnis;

            _InitialsiereWerte(aktion, artikelergebnis);
            _FuehreBasisAktionenAus();
            _KeyPmapNeuSetzenNachGruppierung();

            return _FuegeGeaenderteDatenHinzu(artikelergebnis);
        }

        public PreismodulArtikelErgebnis BearbeiteHinzugefuegteArtikel(Pmak aktion,
            PreismodulArtikelErgebnis artikelergebnis, int keyPmap)
        {
            _PruefeParameter(aktion, artikelergebnis);

            if (!artikelergebnis.Daten.Any())
                return artikelergebnis;

            _InitialsiereWerte(aktion, artikelergebnis);
            // This changes the caller's Pmak object, so that _Gruppiere always groups the added
            // articles.
            _Aktion.pmak_status = 0;
            _FuehreBasisAktionenAus();
            _KeyPmapSetzen(keyPmap);

            return _FuegeGeaenderteDatenHinzu(artikelergebnis);
        }

        private void _FuehreBasisAktionenAus()
        {
            // Sales are cleared before negative stock is raised. Example: bestand -3 with verkauft
            // 7 keeps its sales, because bestand is not 0 in the first step; it only becomes 0 in
            // the second step.
            _SetzeUmsaetzeAufNull();
            _SetzeNegativeMengenAufNull();
            _Gruppiere();
        }

        private void _KeyPmapSetzen(int keyPmap)
        {
            foreach (var pmaArtikel in _NeuDaten)
            {
                pmaArtikel.pmap_key_pmak = _Aktion.pmak_key_pmak;
                // The postfix increment gives the first article keyPmap itself. Example: 10 for
                // three articles yields keys 10, 11 and 12, each under the action's pmak key.
                pmaArtikel.pmap_key_pmap = keyPmap++;
            }
        }

        private void _SetzeNegativeMengenAufNull()
        {
            foreach (var pmaArtikel in _OrgDaten.Where(pmaArtikel => pmaArtikel.bestand < 0))
            {
                pmaArtikel.bestand = 0;
            }
        }

        private void _Gruppiere()
        {
            if (_Aktion.pmak_status != 0)
            {
                // Without grouping, the result is the same list object as the input data, so the
                // later key and status changes act on the caller's articles.
                _NeuDaten = _OrgDaten;
                return;
            }

            _NeuDaten = _ArtikelGruppierer.Gruppiere(_OrgDaten, _Aktion.pmak_artikelanzeige_gruppierung);
        }

        private void _KeyPmapNeuSetzenNachGruppierung()
        {
            var j = 1;
            // Numbering restarts at 1 on each call and counts only the articles still at key 0;
            // articles that already have a key keep it.
            foreach (var neuArtikel in _NeuDaten.Where(p => p.pmap_key_pmap == 0))
            {
                neuArtikel.pmap_key_pmap = j++;
            }
        }

        private PreismodulArtikelErgebnis _FuegeGeaenderteDatenHinzu(PreismodulArtikelErgebnis artikelergebnis)
        {
            artikelergebnis.Daten = _SetzeAufUnveraendert(_NeuDaten);
            return artikelergebnis;
        }

        private IList<PreismodulArtikel> _SetzeAufUnveraendert(IList<PreismodulArtikel> liste)
        {
            foreach (var preismodulArtikel in liste)
                preismodulArtikel.Status = ElementStatus.Unveraendert;

            return liste;
        }

        private void _SetzeUmsaetzeAufNull()
        {
            // When all sales should be shown, the sales of articles with zero stock stay as they
            // are.
            if (_Aktion.pmak_alle_umsaetze_anzeigen)
                return;

            foreach (var pmaArtikel in _OrgDaten.Where(pmaArtikel => pmaArtikel.bestand == 0))
            {
                pmaArtikel.abes_m_verkauft = 0;
            }
        }

        private void _InitialsiereWerte(Pmak aktion, PreismodulArtikelErgebnis artikelergebnis)
        {
            _Aktion = aktion;
            // The empty list is always replaced in _Gruppiere.
            _NeuDaten = new List<PreismodulArtikel>();
            _OrgDaten = artikelergebnis.Daten;
        }

        private void _PruefeParameter(Pmak aktion, PreismodulArtikelErgebnis artikelergebnis)
        {
            if (aktion == null)
                throw new ArgumentNullException("aktion");

            if (artikelergebnis == null || artikelergebnis.Daten == null)
                throw new ArgumentNullException("artikelergebnis");
        }
    }
}
