/*
 * Builds allocation records (Wezi) linking the sizes of one invoice position to goods-receipt
 * sizes. The inputs are validated into Fehler, and on any error an empty list is returned.
 * Otherwise the goods receipts are replaced by the versions returned from the incentive-premium
 * service, and each invoice size's open quantity is then filled greedily, in list order, from the
 * goods-receipt sizes that share its PosRef. Each record copies keys and prices from the goods
 * receipt and the invoice position and is marked as new. Per-call state is held in fields.
 */
using System.Collections.Generic;
using System.Linq;
using Implementationen.Artikelverwaltung.Rechnungskontrolle;
using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>
    /// Klasse zum Erstellen von Warenzuordnungen bei der Rechnungskontrolle
    /// </summary>
    public class InvZuordnungsErsteller : IInvZuordnungsErsteller
    {
        private readonly IInvAnreizpraemienErmittler _AnreizpraemienErmittler;

        /// <summary>
        /// Erstellt eine neue Instanz einer <see cref="InvZuordnungsErsteller"></see>
        /// </summary>
        public InvZuordnungsErsteller() : this(new InvAnreizpraemienErmittler())
        {
        }

        /// <summary>
        /// Erstellt eine neue Instanz einer <see cref="InvZuordnungsErsteller"></see>
        /// </summary>
        /// <param name="anreizpraemienErmittler">Eine Instanz von <see cref="IInvAnreizpraemienErmittler"></see></param>
        public InvZuordnungsErsteller(IInvAnreizpraemienErmittler anreizpraemienErmittler)
        {
            _AnreizpraemienErmittler = anreizpraemienErmittler;
        }

        private IList<Wezi> _WeziListe;

        private IList<InvWareneingang> _Wareneingaenge;
        private InvRechnungsposition _Rechnungsposition;
        private ServerParameter _ServerParameter;

        /// <summary>
        /// Reset on every call; when several checks fail, only the message of the last failing
        /// check remains.
        /// </summary>
        public FehlerObjekt Fehler { get; private set; }

        /// <summary>
        /// Erstellt Zuordnungen der Rechnungsposition zu den Wareneingängen
        /// </summary>
        /// <param name="serverParameter">Die Serverparameter</param>
        /// <param name="rechnungsposition">Die Rechnungsposition, die zugeordnet wird</param>
        /// <param name="wareneingaenge">Die Wareneingänge</param>
        /// <returns>Die erstellte Liste an <see cref="Wezi"></see></returns>
        public IList<Wezi> ErstelleZuordnungen(ServerParameter serverParameter, InvRechnungsposition rechnungsposition, IList<InvWareneingang> wareneingaenge)
        {
            _PruefeundSetzeParameter(serverParameter, rechnungsposition, wareneingaenge);
            if (Fehler.HatFehler())
            {
                return new List<Wezi>();
            }
            _ErweitereWareneingaengeUmAnreizpraemie();
            return _ErstelleListe();
        }

        private void _ErweitereWareneingaengeUmAnreizpraemie()
        {
            // The returned list replaces the input list, so the incentive-premium price read later
            // in _ErmittleAnreizpraemienbetragAus comes from this result.
            _Wareneingaenge = _AnreizpraemienErmittler.BerechneEkNettoMitAnreizpraemienFuerWe(_ServerParameter, _Wareneingaenge);
        }

        private IList<Wezi> _ErstelleListe()
        {
            _WeziListe = new List<Wezi>();
            foreach (var regroesse in _Rechnungsposition.Groessen)
            {
                // Each invoice size starts from its Offen quantity; goods-receipt quantities are
                // never reduced, so every invoice size sees the full WeMenge.
                _ErgaenzeWeziAusWareneingaengen(regroesse, regroesse.Offen);
            }
            return _WeziListe;
        }

        private void _ErgaenzeWeziAusWareneingaengen(InvGroesse regroesse, int remenge)
        {
            foreach (var we in _Wareneingaenge)
            {
                foreach (var wegroesse in we.Groessen.Where(wegroesse => wegroesse.PosRef == regroesse.PosRef))
                {
                    // Example: an open quantity of 5 and matching sizes of 3 and 4 give one record
                    // of 3, leaving 2, and then one record of 2. An open quantity of 0 yields one
                    // record of 0 from the first matching size.
                    if (wegroesse.WeMenge >= remenge)
                    {
                        _ErgaenzeWeziliste(we, wegroesse, regroesse, remenge);
                        return;
                    }
                    // A size too small for the rest is used up completely; if all matches together
                    // fall short, the remainder stays unallocated.
                    _ErgaenzeWeziliste(we, wegroesse, regroesse, wegroesse.WeMenge);
                    remenge -= wegroesse.WeMenge;
                    if (remenge <= 0)
                    {
                        return;
                    }
                }
            }
        }

        private void _ErgaenzeWeziliste(InvWareneingang we, InvGroesse wegroesse, InvGroesse regroesse, int wezimenge)
        {
            var wezi = _ErstelleWezi(we, wegroesse, regroesse, wezimenge);
            _WeziListe.Add(wezi);
        }

        private Wezi _ErstelleWezi(InvWareneingang we, InvGroesse wegroesse, InvGroesse regroesse, int menge)
        {
            var wezi = new Wezi();
            wezi.wezi_key_ivod = _Rechnungsposition.KeyIvod;
            wezi.wezi_key_ivop = (int)regroesse.KeyIvop;
            wezi.wezi_key_ivok = _Rechnungsposition.KeyIvok;
            wezi.wezi_key_wkop = we.KeyWkop;
            wezi.wezi_key_wpar = we.KeyWpar;
            wezi.wezi_key_wpag = wegroesse.KeyWpag;
            wezi.wezi_ek_brutto = wegroesse.EkBruttoWe;
            wezi.wezi_ek_netto = wegroesse.EkNettoWe;
            wezi.wezi_anreizpraemie_betrag = _ErmittleAnreizpraemienbetragAus(wegroesse);
            wezi.wezi_menge = menge;
            wezi.wezi_rechnungsdatum = _Rechnungsposition.Rechnungsdatum;
            wezi.wezi_rechnungsnr_lief = _Rechnungsposition.RechnungsNr;
            wezi.wezi_mandant = _ServerParameter.Mandant;
            wezi.wezi_editor = _ServerParameter.Editor;
            wezi.Status = ElementStatus.Neu;
            return wezi;
        }

        private decimal _ErmittleAnreizpraemienbetragAus(InvGroesse invGroesse)
        {
            // Only a positive premium price produces an amount, e.g. 12.00 with premium minus
            // 10.00 without gives 2.00; otherwise 0.
            if(invGroesse.EkNettoWeMitAnreizpraemie > 0M)
            {
                return invGroesse.EkNettoWeMitAnreizpraemie - invGroesse.EkNettoWe;
            }
            return 0M;
        }

        private void _PruefeundSetzeParameter(ServerParameter serverParameter, InvRechnungsposition rechnungsposition, IList<InvWareneingang> wareneingaenge)
        {
            Fehler = new FehlerObjekt();

            if (serverParameter == null)
            {
                Fehler = new FehlerObjekt("Keine Serverparameter übergeben.");
            }

            if (rechnungsposition == null)
            {
                Fehler = new FehlerObjekt("Keine Rechnungsposition übergeben.");
            }

            if (wareneingaenge == null || !wareneingaenge.Any())
            {
                Fehler = new FehlerObjekt("Keine Wareneingänge übergeben.");
            }

            // The fields are set even when validation failed, but ErstelleZuordnungen returns
            // before using them.
            _ServerParameter = serverParameter;
            _Rechnungsposition = rechnungsposition;
            _Wareneingaenge = wareneingaenge;
        }
    }
}
