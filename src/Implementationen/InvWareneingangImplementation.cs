/*
 * Loads the goods receipts that are still open for invoice control and fills in their assortments.
 * HoleWareneingaenge first checks its keys and stores the server parameter. It then builds an
 * And-joined filter list, hands it to the mapper, and passes the mapper's rows to the assortment
 * finder, whose result it returns. Any exception from filtering, loading or the assortment lookup
 * is logged with the stored user id and rethrown as an InvalidOperationException that wraps the
 * original.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;
using ElvoNex;
using ElvoNex.Datenzugriff;
using ElvoNex.Tools;
using GlobaleDefinitionen;


namespace Implementationen
{
    /// <summary>
    /// The base class receives the mapper. The parameterless constructor builds the concrete mapper
    /// and assortment finder, while the second constructor takes both from the caller.
    /// </summary>
    public class InvWareneingangImplementation : ImplementationenBasis<InvWareneingang, IInvWareneingangMapper>, IInvWareneingangService
    {
        /// <summary>
        /// Set only after every check has passed, and read in the catch block to log the user id.
        /// </summary>
        private ServerParameter _ServerParameter;

        private readonly IInvPositionsSortimentsErmittler<InvWareneingang> _InvPositionsSortimentsErmittler;

        public InvWareneingangImplementation() : this(new InvWareneingangMapper(), new InvPositionsSortimentsErmittler<InvWareneingang>())
        {
        }

        public InvWareneingangImplementation(IInvWareneingangMapper mapper, IInvPositionsSortimentsErmittler<InvWareneingang> invPositionsSortimentsErmittler) : base(mapper)
        {
            _InvPositionsSortimentsErmittler = invPositionsSortimentsErmittler;
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public ObservableCollection<InvWareneingang> HoleWareneingaenge(ServerParameter serverParameter, int keyagru, int keyivod,
                                                                        short keyivok, int keyLief, string posrefliste, DateTime rechnungssdatum)
        {
            // This runs outside the try, so invalid arguments reach the caller as
            // ArgumentNullException and are neither logged nor wrapped.
            _PruefeUndSpeichereParameter(serverParameter, keyagru, keyivod, keyivok, posrefliste);
            try {
                
                var filter = _ErstelleFilter(keyagru, keyivod, keyivok, posrefliste, rechnungssdatum);
                // The same serverParameter that was just checked goes to the mapper together with
                // the five criteria.
                var daten = Mapper.HoleAlleFuerFilter(serverParameter, filter);

                // The mapper rows are not returned directly: the finder receives them, and its
                // return value is what the caller gets.
                return _InvPositionsSortimentsErmittler.TrageSortimenteEin(daten);
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, _ServerParameter.UserId);
                throw new InvalidOperationException("Probleme bei der Ermittlung der freien Wareneingänge für die Rechnungskontrolle", ex);
            }
        }

        /// <summary>
        /// All five criteria use Filtertyp.And. A row must therefore match all three keys, have its
        /// position reference in posrefliste, and pass the date window.
        /// </summary>
        private static List<Filterkriterium> _ErstelleFilter(int keyagru, int keyivod, short keyivok, string posrefliste, DateTime rechnungssdatum)
        {
            var filter = new List<Filterkriterium>
            {
                new Filterkriterium {
                    Tabellenfeld = "ivop_key_ivod",
                    Filtertyp = Filtertyp.And,
                    Operator = Operator.Gleich,
                    Wert = keyivod
                },
                new Filterkriterium {
                    Tabellenfeld = "ivop_key_ivok",
                    Filtertyp = Filtertyp.And,
                    Operator = Operator.Gleich,
                    Wert = keyivok
                },
                new Filterkriterium {
                    Tabellenfeld = "wpar_key_agru",
                    Filtertyp = Filtertyp.And,
                    Operator= Operator.Gleich,
                    Wert =keyagru
                },
                new Filterkriterium {
                    Tabellenfeld = "wpag_pos_ref",
                    Filtertyp = Filtertyp.And,
                    Operator = Operator.SelectIn,
                    Wert =posrefliste
                },
                new Filterkriterium {
                    Tabellenfeld = "DATEADD(month, +7, wkop_Eingangsdatum)",
                    Filtertyp = Filtertyp.And,
                    Operator = Operator.GroesserGleich,
                    Wert = rechnungssdatum.ToString()
                }

            };
            return filter;
        }

        /// <summary>
        /// Each key must be greater than zero and posrefliste must contain non-whitespace text. Any
        /// failure throws ArgumentNullException naming the parameter, including for a key of zero
        /// or a negative key.
        /// </summary>
        private void _PruefeUndSpeichereParameter(ServerParameter serverParameter, int keyagru, int keyivod,               short keyivok, string posrefliste)
        {
            if (serverParameter == null)
            {
                throw new ArgumentNullException("serverParameter");
            }

            if (keyagru <= 0)
            {
                throw new ArgumentNullException("keyagru");
            }

            if (keyivod <= 0)
            {
                throw new ArgumentNullException("keyivod");
            }

            if (keyivok <= 0)
            {
                throw new ArgumentNullException("keyivok");
            }

            if (string.IsNullOrWhiteSpace(posrefliste))
            {
                throw new ArgumentNullException("posrefliste");
            }

            // Stored last, so a failed check leaves any earlier value in place.
            _ServerParameter = serverParameter;
        }
    }
}
