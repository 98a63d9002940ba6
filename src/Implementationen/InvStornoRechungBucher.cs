/*
 * Books a cancellation invoice. It first sets the given invoice header to status 9. It then looks
 * up a record whose "ivok_rechnungsnr_lief" field equals the header's invoice number and, if one
 * exists, sets that record to status 10. All data access goes through the injected IIvokService.
 * Buche stores the server parameters and the header in fields first, and every later private step
 * reads those fields, so the steps depend on that order.
 */
using ElvoNex.Datenzugriff.Artikelverwaltung;
using GlobaleDefinitionen;
using System.Linq;

namespace Implementationen
{
    public class InvStornoRechungBucher : IInvStornoRechnugBucher
    {
        private const byte _StatusStornoRechnung = 9;
        private const byte _StatusStornierteRechnung = 10;

        private readonly IIvokService _IvokImplementation;

        /// <summary>
        /// Assigned by the lookup and read only after that lookup found a record in the same Buche
        /// call.
        /// </summary>
        private Ivok _ZugehoerigeRechnung;
        private InvRechnungskopf _StornoRechnung;
        private ServerParameter _ServerParameter;

        public InvStornoRechungBucher() : this(new IvokImplementation())
        { }

        public InvStornoRechungBucher(IIvokService ivokImplementation)
        {
            _IvokImplementation = ivokImplementation;
        }

        public void Buche(ServerParameter serverParameter, InvRechnungskopf kopf)
        {
            _Initialisiere(serverParameter, kopf);

            // Runs before the lookup, so the cancellation invoice gets its status even when no
            // matching record exists.
            _SetzeStatusDerStornoRechnung();

            if (_GibEsKeineZugehoerigeRechnung())
            {
                return;
            }

            _ZuordnungenAufloesen();

            _SetzeStatusDerZugehoerigenRechnung();
        }

        private bool _GibEsKeineZugehoerigeRechnung()
        {
            // A null result and an empty list both count as no match; with several matches only
            // the first is used.
            var zuBuchendeIvok = _IvokImplementation.HoleAlleFuerFilter(_ServerParameter, _ErzeugeFilterAus());

            if (zuBuchendeIvok == null)
            {
                return true;
            }

            _ZugehoerigeRechnung = zuBuchendeIvok.FirstOrDefault();
            return _ZugehoerigeRechnung == null;
        }

        private System.Collections.Generic.IList<Filterkriterium> _ErzeugeFilterAus()
        {
            return new System.Collections.Generic.List<Filterkriterium>
                       {
                           new Filterkriterium()
                               {
                                   Filtertyp = Filtertyp.Where,
                                   Operator = Operator.Gleich,
                                   Tabellenfeld = "ivok_rechnungsnr_lief",
                                   Wert = _StornoRechnung.Rechnungsnummer
                               }
                       };
        }

        private void _SetzeStatusDerStornoRechnung()
        {
            _IvokImplementation.AktualisiereStatusFuer(_ServerParameter, _StornoRechnung.IvokKeyIvod, _StornoRechnung.IvokKeyIvok, _StatusStornoRechnung);
        }

        private void _SetzeStatusDerZugehoerigenRechnung()
        {
            // Uses the found record's own keys, not those of the cancellation invoice.
            _IvokImplementation.AktualisiereStatusFuer(_ServerParameter, _ZugehoerigeRechnung.ivok_key_ivod, _ZugehoerigeRechnung.ivok_key_ivok, _StatusStornierteRechnung);
        }

        private void _ZuordnungenAufloesen()
        {
            if (_StornoRechnung.Rechnungsstatus == Rechnungsstatus.NichtGebucht)
            {
                return;
            }
        }

        private void _Initialisiere(ServerParameter serverParameter, InvRechnungskopf kopf)
        {
            _StornoRechnung = kopf;
            _ServerParameter = serverParameter;
        }
    }
}
