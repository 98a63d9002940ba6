/*
 * Writes one reduction record per position through the Kare service, as a save or update keyed by
 * the position's five receipt fields. Only positions of ImportTyp 2 with a non-zero
 * kabp_rabatt_betrag are written; all others return an empty error object without touching the
 * service. The arguments are kept in fields for the record and filter builders, so each call
 * overwrites them.
 */
using System.Collections.Generic;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class KareSchreiber : IKareSchreiber
    {
        #region Felder

        private readonly IKareService _KareService;

        private ServerParameter _ServerParameter;
        private InbPosition _InbPosition;

        #endregion



        #region Konstruktoren

        public KareSchreiber()
            : this(new KareImplementation())
        {
            // nichts weiter zu tun hier
        }

        public KareSchreiber(IKareService kareService)
        {
            _KareService = kareService;
        }

        #endregion



        #region Interface IImplementation<Kare>

        /// <summary>
        /// Passes the caller's database access on to the wrapped service, so the writes run over
        /// that access.
        /// </summary>
        public void InitialisiereImplementation(IDbZugriff dbZugriff)
        {
            _KareService.InitialisiereImplementation(dbZugriff);
        }

        #endregion



        #region Interface IKareSchreiber

        public FehlerObjekt SchreibeReduzierungen(ServerParameter serverParameter, InbPosition inbPosition)
        {
            _PruefeParameter(serverParameter, inbPosition);
            _UebernehmeParameter(serverParameter, inbPosition);

            // Positions that are not of ImportTyp 2, or that have a zero discount, have nothing to
            // write and count as success.
            if (_InbPosition.ImportTyp != 2 || _InbPosition.kabp_rabatt_betrag == 0.00M)
            {
                return new FehlerObjekt();
            }

            // The filter picks out the existing record for this receipt position, which the
            // service then saves or updates with the new reduction.
            return _KareService.SpeichereOderAktualisiere(_ServerParameter, _ErzeugeReduzierung(), _ErzeugeKareFilter());
        }

        #endregion



        #region private Methoden

        private Kare _ErzeugeReduzierung()
        {
            //Der Aktionsbetrag muß im RESDAT negativ abgelegt werden.
            const decimal faktor = -1.0M;

            // Nulls count as zero: -(target price + gross reduction - current price). For example,
            // 10.00 target, 2.00 reduction and 7.00 current give -(10.00 + 2.00 - 7.00) = -5.00.
            var redBetrag = faktor * ((_InbPosition.kabp_vk_soll ?? 0.00M) + (_InbPosition.ReduBetragBrutto ?? 0.00M) - _InbPosition.kabp_vk_akt);

            var reduzierung = new Kare
            {
                kare_key_fili = _InbPosition.kabp_key_fili,
                kare_kasse = _InbPosition.kabp_kasse,
                kare_key_kast = _InbPosition.kabp_key_kast,
                kare_bonnr = _InbPosition.kabp_bonnr,
                kare_bonpos = _InbPosition.kabp_bonpos,
                kare_redgru = _InbPosition.kabp_redgru,
                kare_redgru_betrag = _InbPosition.ReduBetragBrutto ?? 0.00M,
                kare_aktion = _InbPosition.Aktion,
                kare_aktion_betrag = redBetrag
            };

            return reduzierung;
        }

        /// <summary>
        /// Five equality criteria, one per key field (branch, register, kast, receipt number,
        /// receipt position), which together identify one receipt position.
        /// </summary>
        private IList<Filterkriterium> _ErzeugeKareFilter()
        {
            var filterkriterien = new List<Filterkriterium>
            {
                new Filterkriterium
                {
                    Filtertyp = Filtertyp.Equal,
                    Operator = Operator.Gleich,
                    Tabellenfeld = "kare_key_fili",
                    Wert = _InbPosition.kabp_key_fili
                },
                new Filterkriterium
                {
                    Filtertyp = Filtertyp.Equal,
                    Operator = Operator.Gleich,
                    Tabellenfeld = "kare_kasse",
                    Wert = _InbPosition.kabp_kasse
                },
                new Filterkriterium
                {
                    Filtertyp = Filtertyp.Equal,
                    Operator = Operator.Gleich,
                    Tabellenfeld = "kare_key_kast",
                    Wert = _InbPosition.kabp_key_kast
                },
                new Filterkriterium
                {
                    Filtertyp = Filtertyp.Equal,
                    Operator = Operator.Gleich,
                    Tabellenfeld = "kare_bonnr",
                    Wert = _InbPosition.kabp_bonnr
                },
                new Filterkriterium
                {
                    Filtertyp = Filtertyp.Equal,
                    Operator = Operator.Gleich,
                    Tabellenfeld = "kare_bonpos",
                    Wert = _InbPosition.kabp_bonpos
                }
            };

            return filterkriterien;
        }

        private void _PruefeParameter(ServerParameter serverParameter, InbPosition inbPosition)
        {
            if (serverParameter == null)
            {
                throw new System.ArgumentNullException("serverParameter");
            }

            if (inbPosition == null)
            {
                throw new System.ArgumentNullException("inbPosition");
            }
        }

        /// <summary>
        /// Stored in fields so the record and filter builders can read them without parameters;
        /// this must run before _ErzeugeReduzierung and _ErzeugeKareFilter.
        /// </summary>
        private void _UebernehmeParameter(ServerParameter serverParameter, InbPosition inbPosition)
        {
            _ServerParameter = serverParameter;
            _InbPosition = inbPosition;
        }

        #endregion
    }
}
