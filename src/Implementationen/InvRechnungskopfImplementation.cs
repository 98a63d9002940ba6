/*
 * Serves the invoice check: loads invoice headers through the mapper by filter, runs the invoice
 * data updater and passes header key pairs to _InvoicWeZuordner, hands reconciliation to the
 * reconciler, and marks invoices as done or resets them. Request arguments are validated and
 * stored in instance fields that the private helpers read, so each helper depends on its public
 * method having stored them first. Exceptions are logged with the caller's user and, except when
 * loading headers, turned into error objects; loading rethrows them wrapped in an
 * InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen.Extensions;
using ElvoNex.Implementationen;
using Implementationen.EDI;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class InvRechnungskopfImplementation: ImplementationenBasis<InvRechnungskopf, IInvRechnungskopfMapper>, IInvRechnungskopfService
    {
        readonly IInvDatenAktualisierer _InvDatenAktualisierer;
        readonly IInvoicWeZuordner _InvoicWeZuordner;
        readonly IInvAuswahlFilterProvider _AuswahlFilterProvider;
        readonly IInvRechnungsAbgleicher _InvRechnungsAbgleicher;
        /// <summary>
        /// Shared by the service methods and overwritten by each call's validation.
        /// </summary>
        ServerParameter _ServerParameter;
        InvFilterParameter _FilterParameter;
        IEnumerable<InvRechnungskopf> _Rechnungskoepfe;
        FehlerObjekt _Fehler;

        /// <summary>
        /// Wires the default concrete helpers; the second constructor takes them as interfaces so
        /// they can be replaced.
        /// </summary>
        public InvRechnungskopfImplementation():
            this (new InvRechnungskopfMapper(), new InvAuswahlFilterProvider(), new InvoicWeZuordner(), new InvDatenAktualisierer(), new InvRechnungsAbgleicher())
        {
        }

        public InvRechnungskopfImplementation(IInvRechnungskopfMapper mapper, IInvAuswahlFilterProvider auswahlFilterProvider, IInvoicWeZuordner invoicWeZuordner, IInvDatenAktualisierer invDatenAktualisierer, IInvRechnungsAbgleicher invRechnungsAbgleicher): base(mapper)
        {
            _AuswahlFilterProvider = auswahlFilterProvider;
            _InvoicWeZuordner = invoicWeZuordner;
            _InvDatenAktualisierer = invDatenAktualisierer;
            _InvRechnungsAbgleicher = invRechnungsAbgleicher;
        }

        #region IImplementation-Methoden

        /// <summary>
        /// Validation runs outside the try, so null arguments reach the caller as
        /// ArgumentNullException; any later failure is logged and rethrown wrapped, with the
        /// original as inner exception.
        /// </summary>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public ObservableCollection<InvRechnungskopf> HoleAlleFuerFilterSuchParameter(ServerParameter serverParameter, InvFilterParameter filterParameter)
        {
            _PruefeUndSpeichereParameterFuerHoleAlleFuer(serverParameter, filterParameter);

            try
            {
                return _ErmittlePositionen();
            }
            catch (Exception ex)
            {
                // Logged under the user stored by validation, which has succeeded by the time this
                // block can run.
                ElvoNex.LogSchreiber.SchreibeException(ex, _ServerParameter.UserId, "Invoic");
                throw new InvalidOperationException("Probleme bei der Ermittlung der Positionen für die Rechnungskontrolle", ex);
            }
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public FehlerObjekt Pruefe(ServerParameter serverParameter, IEnumerable<InvRechnungskopf> rechnungskoepfe)
        {
            // Reset before validation so each call starts with an empty error list.
            _Fehler = new FehlerObjekt();
            _PruefeUndSpeichereParameterFuerPruefe(serverParameter, rechnungskoepfe);

            try
            {
                _Pruefe();
            }
            catch (Exception ex)
            {
                // Unlike loading, a failure here is reported as one error entry carrying the
                // exception message instead of being thrown.
                ElvoNex.LogSchreiber.SchreibeException(ex, _ServerParameter.UserId, "Invoic_Pruefung");
                _Fehler.Add("Probleme bei der Prüfung der Rechnungen", ex.Message);
            }

            return _Fehler;
        }

        void _Pruefe()
        {
            // An error from the updater stops the check before any key pairs are passed on.
            _Fehler.AddRange(_InvDatenAktualisierer.AktualisiereInvoice(_ServerParameter));
            if (_Fehler.HatFehler())
                return;

            // Each header contributes its IvokKeyIvod/IvokKeyIvok pair; the list is built once so
            // the assigner receives a fixed list.
            var schluessel = _Rechnungskoepfe.Select(x => new InvRechnungsSchluesseln { KeyIvod = x.IvokKeyIvod, KeyIvok = x.IvokKeyIvok }).ToList();

            _Fehler.AddRange(_InvoicWeZuordner.WeiseZu(_ServerParameter, schluessel));
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public FehlerObjekt RechnungenAbgleichen(ServerParameter serverParameter, IList<InvRechnungskopf> rechnungskoepfe, InvRechnungsBuchungsParameter rechnungsBuchungsParameter)
        {
            // Exceptions from the reconciler are logged and returned as an error object instead of
            // propagating.
            try
            {
                return _InvRechnungsAbgleicher.GleicheAb(serverParameter, rechnungskoepfe, rechnungsBuchungsParameter);
            }
            catch (Exception ex)
            {
                ElvoNex.LogSchreiber.SchreibeException(ex, serverParameter.UserId, "Invoic_AbgleichenRechnungen");
                return new FehlerObjekt("Probleme beim Abgleich der Rechnungen", ex.Message);
            }
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public FehlerObjekt SetzeAufErledigt(ServerParameter serverParameter, IList<InvRechnungskopf> rechnungskoepfe)
        {
            var fehler = new FehlerObjekt();

            // Each invoice is marked inside its own try, so one failing invoice does not stop the
            // others; all errors are merged into one result.
            foreach (var kopf in rechnungskoepfe)
            {
                fehler.AddRange(_SetzeAufErledigt(serverParameter, kopf));
            }

            return fehler;
        }

        FehlerObjekt _SetzeAufErledigt(ServerParameter serverParameter, InvRechnungskopf kopf)
        {
            try
            {
                return Mapper.SetzeAufErledigt(serverParameter, kopf.IvokKeyIvod, kopf.IvokKeyIvok);
            }
            catch (Exception ex)
            {
                ElvoNex.LogSchreiber.SchreibeException(ex, serverParameter.UserId, "Invoic_Rechnungen_auf_Erledigt_Setzen");
                return new FehlerObjekt("Probleme beim Setzen der Rechnung auf erledigt", ex.Message);
            }
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public FehlerObjekt SetzeZurueck(ServerParameter serverParameter, IList<InvRechnungskopf> rechnungskoepfe)
        {
            var fehler = new FehlerObjekt();

            try
            {
                // A single mapper call covers all invoices through the filter built below; the
                // local error object is only returned when that call throws.
                return Mapper.SetzeZurueck(serverParameter, _ErstelleFilterFuer(rechnungskoepfe, "ivok_key_ivod", "ivok_key_ivok"));
            }
            catch (Exception ex)
            {
                ElvoNex.LogSchreiber.SchreibeException(ex, serverParameter.UserId, "Invoic_Rechnungen_auf_Erledigt_Setzen");
                fehler.Add("Probleme beim Zurücksetzen der Rechnungen", ex.Message);
            }

            return fehler;
        }

        List<Filterkriterium> _ErstelleFilterFuer(IEnumerable<InvRechnungskopf> rechnungskoepfe, String nameKeyIvod, String nameKeyIvok)
        {
            var filter = new List<Filterkriterium>();

            foreach(var rechnungskopf in rechnungskoepfe)
            {
                // One Und group per invoice, requiring both IvokKeyIvok and IvokKeyIvod to match;
                // two invoices give two groups.
                filter.Add(new Filterkriterium
                {
                    Filtertyp = Filtertyp.Und,
                    FilterListe = new List<Filterkriterium>
                    {
                        Filterkriterium.FilterkriteriumFuer(Filtertyp.NichtsetzenAnd, Operator.Gleich, nameKeyIvok, rechnungskopf.IvokKeyIvok),
                        Filterkriterium.FilterkriteriumFuer(Filtertyp.NichtsetzenAnd, Operator.Gleich, nameKeyIvod, rechnungskopf.IvokKeyIvod),
                    }
                });
            }

            return filter;
        }

        #endregion //IImplementation-Methoden

        #region Private Methoden

        /// <summary>
        /// Stores the arguments for _ErmittlePositionen, which reads them from fields instead of
        /// taking parameters.
        /// </summary>
        void _PruefeUndSpeichereParameterFuerHoleAlleFuer(ServerParameter serverParameter, InvFilterParameter filterParameter)
        {
            if (serverParameter == null)
                throw new ArgumentNullException(nameof(serverParameter));

            if (filterParameter == null)
                throw new ArgumentNullException(nameof(filterParameter));

            _ServerParameter = serverParameter;
            _FilterParameter = filterParameter;
        }

        void _PruefeUndSpeichereParameterFuerPruefe(ServerParameter serverParameter, IEnumerable<InvRechnungskopf> rechnungskoepfe)
        {
            if (serverParameter == null)
                throw new ArgumentNullException(nameof(serverParameter));

            if (rechnungskoepfe == null)
                throw new ArgumentNullException(nameof(rechnungskoepfe));

            // _Pruefe enumerates these headers later, after the updater has run.
            _ServerParameter = serverParameter;
            _Rechnungskoepfe = rechnungskoepfe;
        }

        ObservableCollection<InvRechnungskopf> _ErmittlePositionen()
        {
            IList<Filterkriterium> filter;

            // An explicit filter from the caller takes precedence; only when it has no elements
            // does the provider build one from the filter parameters.
            if (_FilterParameter.Filter.HatElemente())
            {
                filter = _FilterParameter.Filter;
            }
            else
            {
                filter = _AuswahlFilterProvider.ErstelleFilterFuer(_FilterParameter);
            }

            return Mapper.HoleAlleFuerFilter(_ServerParameter, filter);
        }

        #endregion //Private Methoden

        /// <summary>
        /// Hands the database access to the mapper and, through the reconciler, down to its price
        /// and discount helpers.
        /// </summary>
        public override void InitialisiereImplementation(IDbZugriff dbZugriff)
        {
            Mapper.InitialisiereMapper(dbZugriff);
            _InvRechnungsAbgleicher.InitialisiereImplementation(dbZugriff);
        }
    }
}
