/*
 * Books a returned item's size quantities as a transfer between branches by mapping a
 * RetourePosition onto a booking parameter object and handing it to an injected executor. The
 * public Buche checks first whether any size has a positive quantity and, if so, builds the
 * parameter from the position's fields and sizes and runs the executor. The executor's result is
 * reduced to its list of return-position keys. When there is nothing to book or the result carries
 * no keys, callers get an empty list rather than null. InitialisiereBucher passes the database
 * access on to the executor; this class holds no connection of its own.
 */
using GlobaleDefinitionen;
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using ElvoNex.Implementationen.Buchungen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Buchungen
{
    public class LagerRetourenFilialverschiebungBucher : ILagerRetourenFilialverschiebungBucher
    {
        private readonly IAusfuehrerLagerRetourenFilialverschiebung _SpAusfuehrer;

        /// <summary>
        /// The parameterless constructor wires in the concrete executor; the second constructor
        /// lets callers supply any IAusfuehrerLagerRetourenFilialverschiebung instead.
        /// </summary>
        public LagerRetourenFilialverschiebungBucher() : this(new AusfuehrerLagerRetourenFilialverschiebung())
        {
        }

        public LagerRetourenFilialverschiebungBucher(IAusfuehrerLagerRetourenFilialverschiebung spAusfuehrer)
        {
            _SpAusfuehrer = spAusfuehrer;
        }

        public void InitialisiereBucher(IDbZugriff dbZugriff)
        {
            _SpAusfuehrer.InitialisiereAusfuehrer(dbZugriff);
        }

        /// <summary>
        /// Returns the keys reported by the executor, or an empty list when the position is null,
        /// has no size list, or no size has a quantity above zero; in those cases the executor is
        /// never called.
        /// </summary>
        public IList<int> Buche(ServerParameter serverParameter, RetourePosition position)
        {
            if (_KeineBuchungspositionenEnthalten(position))
            {
                return new List<int>();
            }

            return _Buche(serverParameter, position);
        }

        private IList<int> _Buche(ServerParameter serverParameter, RetourePosition retourePosition)
        {
            var parameter = _ErstelleBuchungsparameterAus(serverParameter, retourePosition);
            var ergebnis = _SpAusfuehrer.Execute(serverParameter, parameter);

            // An empty, null or key-less result is turned into a fresh empty list, so callers
            // never receive null from Buche.
            return !_BuchungsergebnisIstLeer(ergebnis) ? ergebnis.SchluesselRetourenpositionen : new List<int>();
        }

        private IBuchungsparameterLagerRetourenFilialverschiebung _ErstelleBuchungsparameterAus(ServerParameter serverParameter,
            RetourePosition retourePosition)
        {
            var parameter = new BuchungsparameterLagerRetourenFilialverschiebung();

            parameter.Mandant = serverParameter.Mandant;
            parameter.Editor = serverParameter.Editor;
            // The source branch falls back to 0 when rvwp_key_fili_bestand is null, while
            // KeyFiliBestand below keeps the raw nullable value, so a missing stock branch arrives
            // as VonKeyFili 0 and KeyFiliBestand null.
            parameter.VonKeyFili = retourePosition.rvwp_key_fili_bestand ?? 0;
            parameter.AnKeyFili = retourePosition.rvwp_key_fili;
            parameter.KeyLief = retourePosition.rvwp_key_lief;
            parameter.KeyAgru = retourePosition.rvwp_key_agru;
            parameter.KeyAaus = retourePosition.rvwp_key_aaus;
            // Buchungsdatum and Anlagedatum are both taken from rvwp_anlagedatum.
            parameter.Buchungsdatum = retourePosition.rvwp_anlagedatum;
            parameter.KeyPers = retourePosition.rvwp_key_pers;
            parameter.KundeHatErsatz = retourePosition.rvwp_kunde_hat_ersatz;
            parameter.Bemerkung = retourePosition.rvwp_bemerkung;
            parameter.KuerzelWo = retourePosition.rvwp_key_wo ?? 0;
            parameter.KuerzelGrund = retourePosition.rvwp_key_grund ?? 0;
            parameter.KuerzelWunsch = retourePosition.rvwp_key_wunsch ?? 0;
            parameter.EkNetto = retourePosition.rvwp_ek_netto;
            parameter.EkBrutto = retourePosition.rvwp_ek_brutto;
            // Additional purchase costs are not taken from the position; they are always sent as
            // 0.
            parameter.EkKosten = 0;
            parameter.VkIstBrutto = retourePosition.rvwp_vk_ist_brutto;
            parameter.Vertrauenslimit = retourePosition.rvwp_vertrauenslimit;
            parameter.BestandReduzieren = retourePosition.rvwp_bestand_reduzieren;
            parameter.KeyFiliBestand = retourePosition.rvwp_key_fili_bestand;
            parameter.Versandart = retourePosition.rvwp_reva;
            parameter.Versandkosten = retourePosition.rvwp_versandkosten ?? 0;
            parameter.LieferscheinNr = retourePosition.rvwp_lieferscheinnummer;
            parameter.RechnungsNr = retourePosition.rvwp_rechnungsnummer;
            parameter.Ersatztext = retourePosition.rvwp_ersatztext;
            parameter.Sonstiges1 = retourePosition.rvwp_sonstiges1;
            parameter.Sonstiges2 = retourePosition.rvwp_sonstiges2;
            parameter.WeDatum = retourePosition.rvwp_we_datum;
            parameter.Anlagedatum = retourePosition.rvwp_anlagedatum;
            parameter.Erledigungsdatum = retourePosition.rvwp_erledigungsdatum;
            // Only sizes with a positive quantity become booking positions, matching the check in
            // Buche.
            parameter.Positionen = _ErstellePositionenAus(retourePosition.GroessenListe);
            parameter.IstRetoure = retourePosition.rvwp_retoure;
            parameter.IstReklamation = retourePosition.rvwp_reklamation;

            return parameter;
        }

        private IList<BuchungsparameterLagerRetourenFilialverschiebungPosition> _ErstellePositionenAus(IEnumerable<GroesseSuche> groessenListe)
        {
            // Sizes with quantities 2, 0 and 1 yield two positions; zero and negative quantities
            // are dropped.
            return groessenListe.Where(x => x.Menge > 0).Select(_ErstellePositionAus).ToList();
        }

        private BuchungsparameterLagerRetourenFilialverschiebungPosition _ErstellePositionAus(GroesseSuche groesse)
        {
            return new BuchungsparameterLagerRetourenFilialverschiebungPosition
            {
                PosRef = groesse.grps_pos_ref,
                Menge = groesse.Menge,
            };
        }

        private bool _BuchungsergebnisIstLeer(BuchungsergebnisLagerRetourenFilialverschiebung ergebnis)
        {
            // A null result, a null key list and an empty key list all count as empty.
            return ergebnis == null || ergebnis.SchluesselRetourenpositionen == null || !ergebnis.SchluesselRetourenpositionen.Any();
        }

        private bool _KeineBuchungspositionenEnthalten(RetourePosition position)
        {
            // Null at either level is treated the same as having no quantities, so Buche needs no
            // further null checks before building the parameter.
            return position == null || position.GroessenListe == null || !position.GroessenListe.Any(x => x.Menge > 0);
        }
    }
}
