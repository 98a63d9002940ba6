/*
 * Takes over extended discounts from an AnbErweiterteRabatteUebernehmenParameter. The positions
 * are converted into BuchungDispoEkKonditionen, applied to bookings through the injected
 * IBuchungskonditionenAktualisierer, and optionally carried into article prices. Afterwards the
 * aktualisierer's NeueZuordnungen are exposed on this object.
 */
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
using ElvoNex.Implementationen.Artikelverwaltung.Buchungen;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Buchungen;

namespace Implementationen
{
    public class AnbKonditionAktualisierer : IAnbKonditionAktualisierer
    {
        /// <summary>
        /// Filled only after a run that passes input validation; an early return leaves the
        /// previous value in place.
        /// </summary>
        public IList<int> NeueZuordnungen { get; set; }

        private readonly IBuchungskonditionenAktualisierer _KonditionenAktualisierer;
        private readonly IAnbBuchungDispoEkKonditionenWandler _AnbBuchungDispoEkKonditionenWandler;

        public AnbKonditionAktualisierer() : this(new BuchungskonditionenAktualisierer())
        {
        }

        public AnbKonditionAktualisierer(IBuchungskonditionenAktualisierer konditionenAktualisierer)
        {
            _KonditionenAktualisierer = konditionenAktualisierer;
            // The Wandler is always created here and cannot be replaced through a constructor.
            _AnbBuchungDispoEkKonditionenWandler = new AnbBuchungDispoEkKonditionenWandler();
        }

        public FehlerObjekt Aktualisiere(ServerParameter parameter, AnbErweiterteRabatteUebernehmenParameter erweiterteRabatte)
        {
            // A missing AkekListe or an empty position list returns an error-free FehlerObjekt, so
            // callers cannot tell this case from success by the result alone.
            if (_HatUngueltigeEingabewerte(erweiterteRabatte))
            {
                return new FehlerObjekt();
            }

            List<AnbPositionGroesse> anbPositionsGroessen = erweiterteRabatte.AnbPositionen.SelectMany(x => x.Groessen).ToList();
            // Collects the distinct KeyAkez values across all sizes of all positions; for example,
            // sizes with 4, 4 and 9 give [4, 9].
            List<int> aufetragsbestaetigungspositionsnummern = anbPositionsGroessen.Select(g => g.KeyAkez).Distinct().ToList();
            // The supplier key is read from the first position only.
            int kundenNummer = erweiterteRabatte.AnbPositionen[0].KeyLief;

            IList<BuchungDispoEkKonditionen> konditionen = _AnbBuchungDispoEkKonditionenWandler.Wandle(parameter, erweiterteRabatte.AnbPositionen);
            FehlerObjekt ergebnis = _KonditionenAktualisierer.AktualisiereBuchungenVonAuftragsbearbeitung(parameter, kundenNummer, erweiterteRabatte.AkekListe, aufetragsbestaetigungspositionsnummern, konditionen);

            // Article prices are updated only when the booking update succeeded and
            // RabatteInArtikelpreise is set.
            if (!ergebnis.HatFehler() && erweiterteRabatte.RabatteInArtikelpreise)
            {
                ergebnis = _KonditionenAktualisierer.AktualisiereArtikelpreis(parameter);
            }

            this.NeueZuordnungen = _KonditionenAktualisierer.NeueZuordnungen;
            return ergebnis;
        }

        private bool _HatUngueltigeEingabewerte(AnbErweiterteRabatteUebernehmenParameter erweiterteRabatte)
        {
            return erweiterteRabatte.AkekListe == null || erweiterteRabatte.AnbPositionen == null || !erweiterteRabatte.AnbPositionen.Any();
        }
    }
}
