/*
 * Links invoice positions to goods receipts and removes such links. SpeichereZuordnungen checks
 * its input, then for each invoice position picks the receipts with the same KeyAgru, checks them
 * and turns them into Wezi records collected in _WeziListe. After all positions are processed, it
 * deletes stored Wezi rows with the same key combinations, saves the new list, and refreshes the
 * Ivop and then the Ivok status. Every error is merged into one FehlerObjekt, which is logged and
 * returned. The two HebeZuordnungenAuf methods only store the server parameter and hand the work
 * to the injected remover. The private steps share _ServerParameter and _WeziListe, so each stage
 * relies on earlier ones having set them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex;
using ElvoNex.Datenzugriff;
using ElvoNex.Tools;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Extensions;

namespace Implementationen

{
    /// <summary>
    /// The base class receives the mapper, and in one constructor also a session factory. All other
    /// collaborators arrive through the constructors and are held read-only.
    /// </summary>
    public class InvWareneingangsZuordnungImplementation : ImplementationenBasis<InvRechnungsposition, IInvZuordnungMapper>,
                                                           IInvWareneingangsZuordnungService
    {
        private readonly IWeziService _WeziImplementation;
        private readonly IIvopService _IvopImplementation;
        private readonly IIvokService _IvokImplementation;
        private readonly IInvZuordnungsErsteller _InvZuordnungsErsteller;
        private readonly IInvWareneingangsPruefer _InvWareneingangsPruefer;
        private readonly IInvZuordnungsAufheber _InvZuordnungsAufheber;
        /// <summary>
        /// Set by either check overload before any collaborator is called, and passed on to every
        /// service call.
        /// </summary>
        private ServerParameter _ServerParameter;

        /// <summary>
        /// Holds the last checked input. Only the check method reads it.
        /// </summary>
        private InvPositionenUndWareneingang _Zuordnung;

        /// <summary>
        /// Rebuilt at the start of every save. The save step, the delete filter and both status
        /// steps read it, and an empty list turns the status steps into no-ops.
        /// </summary>
        private IList<Wezi> _WeziListe;

        /// <summary>
        /// Builds the concrete mapper and services. The arguments follow the constructor's
        /// parameter order, so the remover comes before the Ivok service.
        /// </summary>
        public InvWareneingangsZuordnungImplementation() : this(new InvZuordnungMapper(), new WeziImplementation(),
                                                                new InvZuordnungsErsteller(),
                                                                new InvWareneingangsPruefer(), new IvopImplementation(), new InvZuordnungsAufheber(), new IvokImplementation())
        {
        }

        public InvWareneingangsZuordnungImplementation(IInvZuordnungMapper mapper, IWeziService weziImplementation,
                                                       IInvZuordnungsErsteller invZuordnungsErsteller,
                                                       IInvWareneingangsPruefer invWareneingangsPruefer,
                                                       IIvopService ivopImplementation, IInvZuordnungsAufheber invZuordnungsAufheber,
                                                       IIvokService ivokImplementation) : base(mapper)
        {
            _WeziImplementation = weziImplementation;
            _InvZuordnungsErsteller = invZuordnungsErsteller;
            _InvWareneingangsPruefer = invWareneingangsPruefer;
            _IvopImplementation = ivopImplementation;
            _InvZuordnungsAufheber = invZuordnungsAufheber;
            _IvokImplementation = ivokImplementation;
        }

        /// <summary>
        /// Same as the constructor above, except that the session factory is also passed to the
        /// base class.
        /// </summary>
        public InvWareneingangsZuordnungImplementation(IInvZuordnungMapper mapper, IDbSessionFactory sessionFactory, IWeziService weziImplementation,
                                                       IInvZuordnungsErsteller invZuordnungsErsteller,
                                                       IInvWareneingangsPruefer invWareneingangsPruefer,
                                                       IIvopService ivopImplementation, IInvZuordnungsAufheber invZuordnungsAufheber,
                                                       IIvokService ivokImplementation) : base(mapper, sessionFactory)
        {
            _WeziImplementation = weziImplementation;
            _InvZuordnungsErsteller = invZuordnungsErsteller;
            _InvWareneingangsPruefer = invWareneingangsPruefer;
            _IvopImplementation = ivopImplementation;
            _InvZuordnungsAufheber = invZuordnungsAufheber;
            _IvokImplementation = ivokImplementation;
        }

        public FehlerObjekt SpeichereZuordnungen(ServerParameter serverParameter,
                                                 InvPositionenUndWareneingang zuordnungen)
        {
            // Null arguments throw an exception. Empty position or receipt lists come back as
            // errors and stop the method before anything is written.
            var fehler = _PruefeUndSpeichereParameter(serverParameter, zuordnungen);
            if (fehler.HatFehler())
            {
                return LogSchreiber.SchreibeLogEintragUndGebeFehlerObjektZurueck(_ServerParameter, fehler);
            }
            
            // Errors from single positions, from the save and from the status updates all end up
            // in this one result.
            var zurueck = _ErstelleZuordnungen(zuordnungen);
            if (zurueck.HatFehler())
            {
                return LogSchreiber.SchreibeLogEintragUndGebeFehlerObjektZurueck(_ServerParameter, zurueck);
            }

            // On success this is the empty result from the check.
            return fehler;
        }

        
        /// <summary>
        /// The remover gets the stored server parameter, the positions and the booking parameters.
        /// Its result is returned unchanged and is not logged here.
        /// </summary>
        public FehlerObjekt HebeZuordnungenAufFuerInvRechnungsposition(ServerParameter serverParameter, IList<InvRechnungsposition> rechnungspositionen, InvRechnungsBuchungsParameter buchungsParameter)
        {
            _PruefeUndSpeichereParameter(serverParameter);
            return _InvZuordnungsAufheber.HebeZuordnungenAuf(_ServerParameter, rechnungspositionen, buchungsParameter);
        }

        /// <summary>
        /// Works like the position overload, but the remover starts from invoice heads.
        /// </summary>
        public FehlerObjekt HebeZuordnungenAufFuerRechnungskopf(ServerParameter serverParameter, IList<InvRechnungskopf> rechnungen, InvRechnungsBuchungsParameter buchungsParameter)
        {
            _PruefeUndSpeichereParameter(serverParameter);
            return _InvZuordnungsAufheber.HebeZuordnungenAuf(_ServerParameter, rechnungen, buchungsParameter);
        }

        /// <summary>
        /// A failing position does not stop the loop or the save. Its error is recorded and its
        /// Wezi records are left out, while records from the other positions are still saved.
        /// </summary>
        private FehlerObjekt _ErstelleZuordnungen(InvPositionenUndWareneingang zuordnungen)
        {
            var zurueck = new FehlerObjekt();

            // A fresh list per call, so records from an earlier call on the same instance are not
            // saved again.
            _WeziListe = new List<Wezi>();
            foreach (var rechpos in zuordnungen.Rechnungspositionen)
            {
                _ErgaenzeWeziListe(zuordnungen, rechpos, zurueck);
            }

            _ZuordnungSpeichernUndStatusAktalisieren(zurueck);
            
            return zurueck; 
        }

        /// <summary>
        /// The three steps run in this order, and each one runs even when an earlier one failed.
        /// Their errors are appended to the caller's FehlerObjekt.
        /// </summary>
        private void _ZuordnungSpeichernUndStatusAktalisieren(FehlerObjekt fehler)
        {
            var speicherobjekt = _SpeichereZuordnungen();
            if (speicherobjekt.HatFehler())
            {
                fehler.AddRange(speicherobjekt);
            }

            speicherobjekt = _AktalisiereIvopStatus();
            if (speicherobjekt.HatFehler())
            {
                fehler.AddRange(speicherobjekt);
            }

            speicherobjekt = _AktalisiereIvokStatus();
            if (speicherobjekt.HatFehler())
            {
                fehler.AddRange(speicherobjekt);
            }
        }

        /// <summary>
        /// Each position has three outcomes. If no receipts match, an error is added. If the check
        /// fails, the checker's errors are added. Otherwise the creator's records join _WeziListe.
        /// </summary>
        private void _ErgaenzeWeziListe(InvPositionenUndWareneingang zuordnungen, InvRechnungsposition rechpos, FehlerObjekt fehler)
        {
            var liste = _ErmittleWareneingaengeZurRechnungsPos(zuordnungen, rechpos);
            if (!liste.Any())
            {
                fehler.Add(new Fehler{Fehlermeldung = $"Dem Rechnungsschlüssel {rechpos.KeyIvod}/{rechpos.KeyIvok} sind keine Wareneingänge zugeordnet."});
                return;
            }

            var speicherobjekt = _InvWareneingangsPruefer.PruefeWareneingaenge(_ServerParameter, liste.ToList());
            if (speicherobjekt.HatFehler())
            {
                fehler.AddRange(speicherobjekt);
                return;
            }

            var zuordnungenZurRechPos = _InvZuordnungsErsteller.ErstelleZuordnungen(_ServerParameter, rechpos, liste.ToList());
            if (zuordnungenZurRechPos != null && zuordnungenZurRechPos.Any())
            {
                _WeziListe.AddRange(zuordnungenZurRechPos);
            }

            // The creator reports its errors through its Fehler property, so they are read after
            // the call. They are kept even when records were returned and added.
            speicherobjekt = _InvZuordnungsErsteller.Fehler;
            if (speicherobjekt.HatFehler())
            {
                fehler.AddRange(speicherobjekt);
                return;
            }
        }

        private static IEnumerable<InvWareneingang> _ErmittleWareneingaengeZurRechnungsPos(InvPositionenUndWareneingang zuordnungen, InvRechnungsposition rechpos)
        {
            // Matching uses KeyAgru only. With receipts keyed 5, 5 and 7 and a position with
            // KeyAgru 5, two receipts are returned. The same receipt can match several positions.
            return zuordnungen.Wareneingang.Where(we => we.KeyAgru == rechpos.KeyAgru).ToList();
        }

        /// <summary>
        /// Returns an error when no position produced a record. Old rows are deleted before the new
        /// list is saved, and a failed delete skips the save. An exception from the save becomes an
        /// error that carries the exception text.
        /// </summary>
        private FehlerObjekt _SpeichereZuordnungen()
        {
            if (!_WeziListe.Any())
            {
                return new FehlerObjekt("Für die Rechnungspositionen konnten keine Zuordnungen erstellt werden.", null);
            }
            var zurueck = new FehlerObjekt();
            _LoescheAlteWezifuerRechnung(zurueck);
            if (zurueck.HatFehler())
            {
                return zurueck;
            }

            try
            {
                var fehler = _WeziImplementation.SpeichereListe(_ServerParameter, _WeziListe);
                if (fehler.HatFehler())
                {
                    zurueck.AddRange(fehler);
                }
            }
            catch (Exception ex)
            {
                zurueck.Add(new Fehler{Fehlermeldung = $"Beim WeziSpeichern ist ein Fehler aufgetreten. {ex}. "});
            }

            return zurueck;
        }

        /// <summary>
        /// Deletion errors and exceptions are added to the caller's FehlerObjekt instead of being
        /// thrown, and _SpeichereZuordnungen checks that object before saving.
        /// </summary>
        private void _LoescheAlteWezifuerRechnung(FehlerObjekt fehler)
        {
            if (!_WeziListe.Any())
            {
                return;
            }
            try
            {
                var filterliste = _ErstelleWeziFilter();
                var localFehler = _WeziImplementation.LoescheFuerFilter(_ServerParameter, filterliste);
                if (localFehler.HatFehler())
                {
                    fehler.AddRange(localFehler);
                }
            }
            catch (Exception ex)
            {
                fehler.Add(new Fehler { Fehlermeldung = $"Beim Löschen der WEZI-Sätze für das ReWeZurodnungaufheben ist ein Fehler aufgetreten. {ex}. " });
            }
        }

        /// <summary>
        /// Builds one Or-joined filter: a leading criterion comparing wezi_key_wezi with -1, then
        /// one group of six And criteria per new record. With two records the list has three
        /// top-level entries, and a stored row is selected if it matches all six keys of any one
        /// record.
        /// </summary>
        private IList<Filterkriterium> _ErstelleWeziFilter()
        {
            var filterliste = new List<Filterkriterium>
            {
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Or, Operator.Gleich, "wezi_key_wezi", -1)
            };

            Filterkriterium neuerFilter;
            foreach (var wezi in _WeziListe)
            {
                neuerFilter = new Filterkriterium
                {
                    Filtertyp = Filtertyp.Or,
                    FilterListe = new List<Filterkriterium>
                    {
                        Filterkriterium.FilterkriteriumFuer(Filtertyp.And, Operator.Gleich, "wezi_key_ivod", wezi.wezi_key_ivod),
                        Filterkriterium.FilterkriteriumFuer(Filtertyp.And, Operator.Gleich, "wezi_key_ivok", wezi.wezi_key_ivok),
                        Filterkriterium.FilterkriteriumFuer(Filtertyp.And, Operator.Gleich, "wezi_key_ivop", wezi.wezi_key_ivop),
                        Filterkriterium.FilterkriteriumFuer(Filtertyp.And, Operator.Gleich, "wezi_key_wkop", wezi.wezi_key_wkop),
                        Filterkriterium.FilterkriteriumFuer(Filtertyp.And, Operator.Gleich, "wezi_key_wpag", wezi.wezi_key_wpag),
                        Filterkriterium.FilterkriteriumFuer(Filtertyp.And, Operator.Gleich, "wezi_key_wpar", wezi.wezi_key_wpar)
                    }
                };
                filterliste.Add(neuerFilter);
            }

            return filterliste;
        }

        /// <summary>
        /// Runs only when records exist. The Ivop service receives nothing but the server
        /// parameter, and any exception it throws becomes an error instead of escaping.
        /// </summary>
        private FehlerObjekt _AktalisiereIvopStatus()
        {
            if (!_WeziListe.Any())
            {
                return new FehlerObjekt();
            }
            var zurueck = new FehlerObjekt();
            try
            {
                var fehler = _IvopImplementation.AktualisiereStatus(_ServerParameter);
                if (fehler.HatFehler())
                {
                    zurueck.AddRange(fehler);
                }
            }
            catch (Exception ex)
            {
                zurueck.Add(new Fehler { Fehlermeldung = $"Beim Aktalisieren des IVOP-Status ist ein Fehler aufgetreten. {ex}. " });
            }

            return zurueck;
        }

        /// <summary>
        /// Same as the Ivop step, but for Ivok. It runs after the Ivop step.
        /// </summary>
        private FehlerObjekt _AktalisiereIvokStatus()
        {
            if (!_WeziListe.Any())
            {
                return new FehlerObjekt();
            }
            var zurueck = new FehlerObjekt();
            try
            {
                var fehler = _IvokImplementation.AktualisiereStatus(_ServerParameter);
                if (fehler.HatFehler())
                {
                    zurueck.AddRange(fehler);
                }
            }
            catch (Exception ex)
            {
                zurueck.Add(new Fehler { Fehlermeldung = $"Beim Aktalisieren des IVOK-Status ist ein Fehler aufgetreten. {ex}. " });
            }

            return zurueck;
        }

        /// <summary>
        /// Throws for a missing server parameter, for a null zuordnungen, or for null position or
        /// receipt lists. Empty lists are reported as errors instead, and both errors are added
        /// when both lists are empty.
        /// </summary>
        private FehlerObjekt _PruefeUndSpeichereParameter(ServerParameter serverParameter,
                                                           InvPositionenUndWareneingang zuordnungen)
        {
            _PruefeUndSpeichereParameter(serverParameter);

            if (zuordnungen == null || zuordnungen.Rechnungspositionen == null || zuordnungen.Wareneingang == null)
            {
                throw new ArgumentNullException("zuordnungen");
            }

            _Zuordnung = zuordnungen;

            var zurueck = new FehlerObjekt();

            if (!_Zuordnung.Rechnungspositionen.Any())
            {
                zurueck.Add(new Fehler {Fehlermeldung = "Keine Rechnungspositioen für die Zuordnung."});
            }

            if (!_Zuordnung.Wareneingang.Any())
            {
                zurueck.Add(new Fehler {Fehlermeldung = "Keine Wareneingänge für die Zuordnung."});
            }

            return zurueck;
        }

        /// <summary>
        /// The single check used by the HebeZuordnungenAuf methods. It only rejects null and stores
        /// the value.
        /// </summary>
        private void _PruefeUndSpeichereParameter(ServerParameter serverParameter)
        {
            if (serverParameter == null)
            {
                throw new ArgumentNullException("serverParameter");
            }

            _ServerParameter = serverParameter;
        }
    }
}
