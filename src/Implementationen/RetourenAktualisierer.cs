/*
 * Applies one bulk change to a set of Rvwp return records. Records are loaded by key through
 * _RvwpService, and only those whose rvwp_status_lieferant is below Erledigt are kept. Shipping
 * costs are then zeroed or handed to the IVersandkostenVerteiler, and each field of
 * RvwListenUpdate is copied onto every remaining record. Any record whose data changed is marked
 * Verändert, and the whole list goes to UpdateListeRvwp. InitialisereService must be called before
 * Aktualisiere, because _RvwpService is assigned nowhere else.
 */
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class RetourenAktualisierer : IRetourenAktualisierer
    {
        private readonly IVersandkostenVerteiler _VersandkostenVerteiler;

        /// <summary>
        /// Not readonly and not set by either constructor, so it stays null until
        /// InitialisereService runs.
        /// </summary>
        private IRvwpService _RvwpService;

        /// <summary>
        /// Uses the default VersandkostenVerteiler. The second constructor lets a caller supply
        /// another distributor.
        /// </summary>
        public RetourenAktualisierer()
            : this(new VersandkostenVerteiler())
        { }

        public RetourenAktualisierer(IVersandkostenVerteiler versandkostenVerteiler)
        {
            _VersandkostenVerteiler = versandkostenVerteiler;
        }

        public void InitialisereService(IRvwpService service)
        {
            _RvwpService = service;
        }

        public FehlerObjekt Aktualisiere(ServerParameter serverParameter, IList<int> keyRvwp, RvwListenUpdate updateParameter)
        {
            var retouren = _HoleOffeneRetourenFuer(serverParameter, keyRvwp);
            // If no open records are found, an empty FehlerObjekt is returned and UpdateListeRvwp
            // is never called.
            if (retouren == null || !retouren.Any())
            {
                return new FehlerObjekt();
            }
            _VerteileVersandkosten(retouren, updateParameter.Versandkosten);
            _AktualisiereRetouren(retouren, updateParameter);
            // The full filtered list is sent, including records left untouched. Those keep
            // whatever Status they had when loaded.
            return _RvwpService.UpdateListeRvwp(serverParameter, retouren);
        }

        private IList<Rvwp> _HoleOffeneRetourenFuer(ServerParameter serverParameter, IList<int> keyRvwp)
        {
            var retouren = _RvwpService.HoleRetourenFuer(serverParameter, keyRvwp);
            if (retouren == null || !retouren.Any())
            {
                return new List<Rvwp>();
            }
            // Records at or above Erledigt are dropped, so a bulk update cannot change finished
            // returns.
            return retouren.Where(r => r.rvwp_status_lieferant < (byte)StatusLieferantEnum.Erledigt).ToList();
        }

        private void _VerteileVersandkosten(IList<Rvwp> retouren, decimal? versandkosten)
        {
            // A null amount means the shipping costs of all records are left as they are.
            if (!versandkosten.HasValue)
            {
                return;
            }
            // A zero amount sets every record to 0 directly instead of distributing it. Example: a
            // record at 4.50 becomes 0 and is marked Verändert, while one already at 0 keeps its
            // Status.
            if (versandkosten == 0.0m && versandkosten != null)
            {
                _SetzeVersandkostenAuf0(retouren);
                return;
            }            
            // Every other amount, negative ones included, is passed to the distributor.
            _VersandkostenVerteiler.Verteile(retouren, versandkosten);
        }

        private static void _SetzeVersandkostenAuf0(IEnumerable<Rvwp> retouren)
        {
            // Picks records whose cost is null or non-zero, so only records that actually change
            // are marked Verändert.
            foreach (var rvwp in retouren.Where(rvwp => rvwp.rvwp_versandkosten != 0.0m || rvwp.rvwp_versandkosten == null))
            {
                rvwp.rvwp_versandkosten = 0.0m;
                rvwp.Status = ElementStatus.Verändert;
            }
        }

        /// <summary>
        /// The updaters run independently per record, and their order does not matter because each
        /// writes a different field.
        /// </summary>
        private void _AktualisiereRetouren(IEnumerable<Rvwp> retouren, RvwListenUpdate updateParameter)
        {
            foreach (var rvwp in retouren)
            {
                _AktualisiereKeyWo(rvwp, updateParameter.KeyWo);
                _AktualisiereErledigungsdatum(rvwp, updateParameter.Erledigungsdatum);
                _AktualisiereVersandart(rvwp, updateParameter.KeyReva);
                _AktualisiereWareneingangsdatum(rvwp, updateParameter.Wareneingangsdatum);
                _AktualisiereLieferscheinnr(rvwp, updateParameter.Lieferscheinnr);
                _AktualisiereRechnungsnr(rvwp, updateParameter.Rechnungsnr);
                _AktualisiereBemerkung(rvwp, updateParameter.Bemerkung);
                _AktualisiereKeyGrund(rvwp, updateParameter.KeyGrund);
                _AktualisiereErledigung(rvwp, updateParameter.Erledigung);
                _AktualisiereErledigungRetoure(rvwp, updateParameter.Retoure);
                _AktualisiereGrundReklamation(rvwp, updateParameter.Reklamation);
            }
        }

        /// <summary>
        /// Shared pattern for nullable inputs: null means "no change". Otherwise the value is
        /// written and Status set to Verändert even if it equals the stored value.
        /// </summary>
        private void _AktualisiereKeyWo(Rvwp rvwp, int? keyWo)
        {
            if (!keyWo.HasValue)
            {
                return;
            }
            rvwp.rvwp_key_wo = keyWo;
            rvwp.Status = ElementStatus.Verändert;
        }

        private void _AktualisiereErledigungsdatum(Rvwp rvwp, System.DateTime? erledigungsdatum)
        {
            if (!erledigungsdatum.HasValue)
            {
                return;
            }
            rvwp.rvwp_erledigungsdatum = erledigungsdatum;
            rvwp.Status = ElementStatus.Verändert;
        }

        /// <summary>
        /// For strings only null is skipped, so an empty string overwrites the stored value with
        /// empty.
        /// </summary>
        private void _AktualisiereVersandart(Rvwp rvwp, string keyReva)
        {
            if (keyReva == null)
            {
                return;
            }
            rvwp.rvwp_reva = keyReva;
            rvwp.Status = ElementStatus.Verändert;
        }

        private void _AktualisiereWareneingangsdatum(Rvwp rvwp, System.DateTime? wareneingangsdatum)
        {
            if (!wareneingangsdatum.HasValue)
            {
                return;
            }
            rvwp.rvwp_we_datum = wareneingangsdatum;
            rvwp.Status = ElementStatus.Verändert;
        }

        private void _AktualisiereLieferscheinnr(Rvwp rvwp, string lieferscheinnr)
        {
            if (lieferscheinnr == null)
            {
                return;
            }
            rvwp.rvwp_lieferscheinnummer = lieferscheinnr;
            rvwp.Status = ElementStatus.Verändert;
        }

        private void _AktualisiereRechnungsnr(Rvwp rvwp, string rechnungsnr)
        {
            if (rechnungsnr == null)
            {
                return;
            }
            rvwp.rvwp_rechnungsnummer = rechnungsnr;
            rvwp.Status = ElementStatus.Verändert;
        }

        private void _AktualisiereBemerkung(Rvwp rvwp, string bemerkung)
        {
            if (bemerkung == null)
            {
                return;
            }
            rvwp.rvwp_bemerkung = bemerkung;
            rvwp.Status = ElementStatus.Verändert;
        }

        private void _AktualisiereKeyGrund(Rvwp rvwp, int? keyGrund)
        {
            if (!keyGrund.HasValue)
            {
                return;
            }
            rvwp.rvwp_key_grund = keyGrund;
            rvwp.Status = ElementStatus.Verändert;
        }

        /// <summary>
        /// The Erledigung value of the update is stored in rvwp_key_wunsch.
        /// </summary>
        private void _AktualisiereErledigung(Rvwp rvwp, int? erledigung)
        {
            if (!erledigung.HasValue)
            {
                return;
            }
            rvwp.rvwp_key_wunsch = erledigung;
            rvwp.Status = ElementStatus.Verändert;
        }

        /// <summary>
        /// A bool cannot mean "no change", so this value is always applied. Status is only set when
        /// it differs. Example: stored true, input false gives false and Verändert.
        /// </summary>
        private void _AktualisiereErledigungRetoure(Rvwp rvwp, bool retoure)
        {
            if (rvwp.rvwp_retoure == retoure)
            {
                return;
            }
            rvwp.rvwp_retoure = retoure;
            rvwp.Status = ElementStatus.Verändert;
        }

        /// <summary>
        /// Same rule as the retoure flag: always applied, and marked Verändert only when the stored
        /// value differs.
        /// </summary>
        private void _AktualisiereGrundReklamation(Rvwp rvwp, bool reklamation)
        {
            if (rvwp.rvwp_reklamation == reklamation)
            {
                return;
            }
            rvwp.rvwp_reklamation = reklamation;
            rvwp.Status = ElementStatus.Verändert;
        }
    }
}
