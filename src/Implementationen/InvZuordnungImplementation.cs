/*
 * Exposes the invoice-to-goods-receipt assignment operations as service methods: loading invoice
 * positions with their receipts, loading receipts, and saving or removing assignments. Read
 * operations build Filterkriterium lists on ivok and ivop columns and let the mapper fill
 * Mapper.Ergebnis. Both the position list and the receipt list are then passed through the
 * matching sortiment finder. Saving, removal and the plain receipt lookup are delegated to
 * injected services. Every public method catches any exception, logs it with the caller's UserId
 * and the tag "IPOS", and returns an empty collection or a FehlerObjekt with a fixed message
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using ElvoNex;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class InvZuordnungImplementation : ImplementationenBasis<InvRechnungsposition, IInvZuordnungMapper>, IInvZuordnungService
    {
        private readonly IInvWareneingangService _InvWareneingangService;
        /// <summary>
        /// Two instances of the same generic finder, one per element type, so positions and
        /// receipts get their sortiments separately.
        /// </summary>
        private readonly IInvPositionsSortimentsErmittler<InvWareneingang> _InvWePositionsSortimentsErmittler;
        private readonly IInvPositionsSortimentsErmittler<InvRechnungsposition> _InvRePositionsSortimentsErmittler;
        private readonly IInvWareneingangsZuordnungService _InvWareneingangZuordnungImplemantation;

        /// <summary>
        /// The parameterless constructor builds all concrete collaborators; the second constructor
        /// accepts any implementations of the interfaces.
        /// </summary>
        public InvZuordnungImplementation() : this(new InvZuordnungMapper(), new InvWareneingangImplementation(), new InvPositionsSortimentsErmittler<InvWareneingang>(), new InvPositionsSortimentsErmittler<InvRechnungsposition>(), new InvWareneingangsZuordnungImplementation()) { }

        public InvZuordnungImplementation(IInvZuordnungMapper mapper, IInvWareneingangService invWareneingangService, IInvPositionsSortimentsErmittler<InvWareneingang> invWePositionsSortimentsErmittler, IInvPositionsSortimentsErmittler<InvRechnungsposition> invRePositionsSortimentsErmittler, IInvWareneingangsZuordnungService invWareneingangZuordnungImplemantation) : base(mapper)
        {
            _InvWareneingangService = invWareneingangService;
            _InvWePositionsSortimentsErmittler = invWePositionsSortimentsErmittler;
            _InvRePositionsSortimentsErmittler = invRePositionsSortimentsErmittler;
            _InvWareneingangZuordnungImplemantation = invWareneingangZuordnungImplemantation;
        }

        /// <summary>
        /// ImpersonationOption.Allowed lets this WCF operation run under the caller's identity when
        /// the service host enables impersonation.
        /// </summary>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public InvPositionenUndWareneingang HolePositionenUndWareneingangFuer(ServerParameter serverParameter, int ivokKeyIvod, short ivokKeyIvok, string positionsKeys)
        {
            try
            {
                var filterKriterien = new List<Filterkriterium>
                {
                    Filterkriterium.FilterkriteriumFuer(Filtertyp.Immer, Operator.Gleich, "ivok_key_ivod", ivokKeyIvod),
                    Filterkriterium.FilterkriteriumFuer(Filtertyp.Immer, Operator.Gleich, "ivok_key_ivok", ivokKeyIvok)
                };

                // An empty key list or the InvStornoPositionenAnzeigen marker adds no position
                // filter, so all positions of the invoice given by ivod and ivok are loaded.
                // Otherwise positionsKeys, for example "3, 7", is used as a SelectIn list.
                if (!String.IsNullOrEmpty(positionsKeys) && positionsKeys != Konstanten.InvStornoPositionenAnzeigen)
                {
                    filterKriterien.Add(Filterkriterium.FilterkriteriumFuer(Filtertyp.Immer, Operator.SelectIn, "ivop_key_ivop", positionsKeys));
                }

                // The mapper stores its result in Ergebnis instead of returning it, so Ergebnis
                // has to be read right after this call.
                Mapper.HoleRechnungsMitWareneingangspositionen(serverParameter, filterKriterien);
                return _ErstelleSortimente(Mapper.Ergebnis);
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, serverParameter.UserId, "IPOS");
                // On failure the caller gets an empty result object rather than an exception; the
                // cause appears only in the log.
                return new InvPositionenUndWareneingang();
            }
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public InvPositionenUndWareneingang HolePositionUndWareneingangFuer(ServerParameter serverParameter, int keyIvod, short keyIvok, int keyIvop)
        {
            try
            {
                // Narrows the query to one position by ivod, ivok and ivop, and matches it only
                // when its ivop_key_agru is not null.
                var filterKriterien = new List<Filterkriterium>
                {
                    Filterkriterium.FilterkriteriumFuer(Filtertyp.Immer, Operator.Gleich, "ivok_key_ivod", keyIvod),
                    Filterkriterium.FilterkriteriumFuer(Filtertyp.Immer, Operator.Gleich, "ivok_key_ivok", keyIvok),
                    Filterkriterium.FilterkriteriumFuer(Filtertyp.Immer, Operator.Gleich, "ivop_key_ivop", keyIvop),
                    Filterkriterium.FilterkriteriumFuer(Filtertyp.Immer, Operator.IstNichtNull, "ivop_key_agru", null),
                };

                Mapper.HoleRechnungsMitWareneingangspositionen(serverParameter, filterKriterien);
                return _ErstelleSortimente(Mapper.Ergebnis);
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, serverParameter.UserId, "IPOS");
                return new InvPositionenUndWareneingang();
            }
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public ObservableCollection<InvWareneingang> HoleWareneingaenge(ServerParameter serverParameter, int keyagru, int keyivod, short keyivok, int keyLief, string posrefliste, DateTime rechnungsdatum)
        {
            try
            {
                // Passes all arguments through unchanged; only the exception handling is added at
                // this layer.
                return _InvWareneingangService.HoleWareneingaenge(serverParameter, keyagru, keyivod, keyivok, keyLief, posrefliste, rechnungsdatum);
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, serverParameter.UserId, "IPOS");
                return new ObservableCollection<InvWareneingang>();
            }
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public ObservableCollection<InvWareneingang> HoleZugeordneteWareneingaenge(ServerParameter serverParameter, int ivokKeyIvod, short ivokKeyIvok, int keyagru)
        {
            try
            {
                var filterKriterien = new List<Filterkriterium>
                {
                    Filterkriterium.FilterkriteriumFuer(Filtertyp.Immer, Operator.Gleich, "ivok_key_ivod", ivokKeyIvod),
                    Filterkriterium.FilterkriteriumFuer(Filtertyp.Immer, Operator.Gleich, "ivok_key_ivok", ivokKeyIvok),
                    Filterkriterium.FilterkriteriumFuer(Filtertyp.Immer, Operator.Gleich, "ivop_key_agru", keyagru)
                };

                Mapper.HoleRechnungsMitWareneingangspositionen(serverParameter, filterKriterien);
                var ergebnis = _ErstelleSortimente(Mapper.Ergebnis);
                // The query already filters positions by ivop_key_agru, but the receipt list is
                // filtered again in memory by KeyAgru so that only receipts carrying that same key
                // are returned.
                return new ObservableCollection<InvWareneingang>(ergebnis.Wareneingang.Where(x => x.KeyAgru == keyagru));
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, serverParameter.UserId, "IPOS");
                return new ObservableCollection<InvWareneingang>();
            }
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public FehlerObjekt OrdneWareneingaengeZu(ServerParameter serverParameter, InvPositionenUndWareneingang positionenUndWareneingang)
        {
            try
            {
                // Saving is fully delegated. Any FehlerObjekt the service returns is passed
                // through, and only an exception is replaced by the fixed message.
                return _InvWareneingangZuordnungImplemantation.SpeichereZuordnungen(serverParameter, positionenUndWareneingang);
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, serverParameter.UserId, "IPOS");
                return new FehlerObjekt("Fehler beim Speichern der ReWeZuordnung.");
            }
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public FehlerObjekt HebeZuordnungenAufFuerInvRechnungsposition(ServerParameter serverParameter, IList<InvRechnungsposition> rechnungspositionen, InvRechnungsBuchungsParameter buchungsParameter)
        {
            try
            {
                // Removal is delegated the same way, with buchungsParameter handed on unchanged.
                return _InvWareneingangZuordnungImplemantation.HebeZuordnungenAufFuerInvRechnungsposition(serverParameter, rechnungspositionen, buchungsParameter);
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, serverParameter.UserId, "IPOS");
                return new FehlerObjekt("Fehler beim Aufheben der ReWeZuordnung.");
            }
        }

        /// <summary>
        /// Replaces both lists on the given object with the finders' results and returns that same
        /// instance, so callers receive the mutated mapper result.
        /// </summary>
        private InvPositionenUndWareneingang _ErstelleSortimente(InvPositionenUndWareneingang ergebnis)
        {
            ergebnis.Rechnungspositionen = _InvRePositionsSortimentsErmittler.TrageSortimenteEin(ergebnis.Rechnungspositionen);
            ergebnis.Wareneingang = _InvWePositionsSortimentsErmittler.TrageSortimenteEin(ergebnis.Wareneingang);
            return ergebnis;
        }
    }
}
