/*
 * Reconciles a batch of invoice headers: for each invoice the invoice discounts are distributed
 * first and, only if that succeeds, the invoice prices are taken over; invoices that pass both
 * steps are collected as reconciled. From that reconciled set the newest positive invoice per
 * supplier can feed the supplier discount store, and afterwards each reconciled invoice is offered
 * to the delta-condition path. Errors from every step are gathered in one shared error object that
 * is reset per call. An exception aborts the remaining steps but is logged and added to that
 * object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using ElvoNex.Implementationen;
using ElvoNex.Implementationen.Artikelverwaltung.Rechnungskontrolle;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class InvRechnungsAbgleicher : IInvRechnungsAbgleicher
    {
        readonly IAusfuehrerUebernehmeRechnungspreise _AusfuehrerUebernehmeRechnungspreise;
        readonly IAusfuehrerVerteileRechnungsrabatte _AusfuehrerVerteileRechnungsrabatte;
        readonly IInvRechnungsRabattSpeicherer _RechnungsRabattSpeicherer;
        readonly IInvStornoRechnugBucher _StornoRechnugBucher;

        ServerParameter _ServerParameter;
        IList<InvRechnungskopf> _Rechnungen;
        /// <summary>
        /// Only invoices whose price transfer reported no error; the supplier discount and
        /// delta-condition steps work solely on this list.
        /// </summary>
        IList<InvRechnungskopf> _RechnungenAbgeglichen;
        InvRechnungsBuchungsParameter _BuchungsParameter;
        FehlerObjekt _Fehler;

        public InvRechnungsAbgleicher() :
            this(new AusfuehrerUebernehmeRechnungspreise(), new AusfuehrerVerteileRechnungsrabatte(), new InvRechnungsRabattSpeicherer(), new InvStornoRechungBucher())
        {
        }

        public InvRechnungsAbgleicher(IAusfuehrerUebernehmeRechnungspreise ausfuehrerUebernehmeRechnungspreise,
                                      IAusfuehrerVerteileRechnungsrabatte ausfuehrerVerteileRechnungsrabatte,
                                      IInvRechnungsRabattSpeicherer rechnungsRabattSpeicherer,
                                      IInvStornoRechnugBucher stornoRechnugBucher)
        {
            _AusfuehrerUebernehmeRechnungspreise = ausfuehrerUebernehmeRechnungspreise;
            _AusfuehrerVerteileRechnungsrabatte = ausfuehrerVerteileRechnungsrabatte;
            _RechnungsRabattSpeicherer = rechnungsRabattSpeicherer;
            _StornoRechnugBucher = stornoRechnugBucher;
        }

        /// <summary>
        /// Validation errors return before any state is reset; otherwise the three steps run in
        /// this order because the later two read the reconciled list built by the first.
        /// </summary>
        public FehlerObjekt GleicheAb(ServerParameter serverParameter, IList<InvRechnungskopf> rechnungen, InvRechnungsBuchungsParameter buchungsParameter)
        {
            var fehler = _PruefeParameter(serverParameter, rechnungen, buchungsParameter);
            if (fehler.HatFehler())
                return fehler;

            _Initialisiere();

            try
            {
                _GleicheRechnungenAb();
                _UebernehmeLieferantenrabatte();
                _SpeichereDeltaKondition();
            }
            catch (Exception ex)
            {
                // The exception is logged under the caller's user and appended, so errors already
                // collected from earlier invoices are returned alongside it.
                ElvoNex.LogSchreiber.SchreibeException(ex, serverParameter.UserId, "Invoic_AbgleichenRechnungen");
                _Fehler.AddRange(new FehlerObjekt(ex.Message, null, FehlerNummer.Programmfehler));
            }

            return _Fehler;
        }

        void _SpeichereDeltaKondition()
        {
            // Any error collected so far, even from a single invoice's distribution or price step,
            // suppresses delta conditions for all invoices of the batch.
            if (_Fehler.HatFehler()) return;

            foreach(var rechnung in _RechnungenAbgeglichen)
            {
                _Fehler.AddRange(
                    _RechnungsRabattSpeicherer.SpeichereDeltaRechnungsrabattBeiErweitertemRabattmodell(_ServerParameter, rechnung));
            }
        }

        void _GleicheRechnungenAb()
        {
            foreach (var rechnung in _Rechnungen)
            {
                _GleicheRechnungAb(rechnung);
            }
        }

        void _GleicheRechnungAb(InvRechnungskopf kopf)
        {
            // A failed discount distribution skips the price transfer, so that invoice never
            // reaches the reconciled list.
            if (_VerteileRechnungsRabatte(kopf))
            {
                _UebernehmeRechnungsPreise(kopf);
            }
        }

        void _BucheStornoRechnung(InvRechnungskopf kopf)
        {
            _StornoRechnugBucher.Buche(_ServerParameter, kopf);
        }

        Boolean _VerteileRechnungsRabatte(InvRechnungskopf kopf)
        {
            var buchungsergebnis = _AusfuehrerVerteileRechnungsrabatte.Execute(_ServerParameter,
                new BuchungsparameterVerteileRechnungsrabatte
                {
                    KeyIvod = kopf.IvokKeyIvod,
                    KeyIvok = kopf.IvokKeyIvok
                });

            // A null result or a null error list counts as success.
            if (buchungsergebnis != null
                && buchungsergebnis.Buchungsfehler != null
                && buchungsergebnis.Buchungsfehler.HatFehler())
            {
                _Fehler.AddRange(buchungsergebnis.Buchungsfehler);
                return false;
            }

            return true;
        }

        void _UebernehmeRechnungsPreise(InvRechnungskopf kopf)
        {
            var buchungsergebnis = _AusfuehrerUebernehmeRechnungspreise.Execute(_ServerParameter,
                new BuchungsparameterUebernehmeRechnungspreise
                {
                    KeyIvod = kopf.IvokKeyIvod,
                    KeyIvok = kopf.IvokKeyIvok,
                    RabatteInArtikel = _BuchungsParameter.RabattInArtikelPreisUebernehmen
                });

            if (buchungsergebnis != null
                && buchungsergebnis.Buchungsfehler != null
                && buchungsergebnis.Buchungsfehler.HatFehler())
            {
                _Fehler.AddRange(buchungsergebnis.Buchungsfehler);
            }
            else
            {
                _RechnungenAbgeglichen.Add(kopf);
            }
        }

        void _UebernehmeLieferantenrabatte()
        {
            // Runs regardless of earlier errors, but only when the booking parameters ask for
            // discounts in the supplier master data.
            if (!_BuchungsParameter.RabattInLieferantenstammUebernehmen) return;

            var lieferanten = _ErmittleLieferanten();
            foreach (var lieferant in lieferanten)
            {
                _UebernehmeRabatteFuer(lieferant);
            }
        }

        void _UebernehmeRabatteFuer(int lieferant)
        {
            // Null when all of the supplier's reconciled invoices have an amount of zero or less;
            // that supplier is then skipped.
            var rechnung = _ErmittleAktuellsteRechnungFuer(lieferant);
            if (rechnung == null) return;

            _SpeichereRabatteFuer(rechnung);
        }

        void _SpeichereRabatteFuer(InvRechnungskopf rechnung)
        {
            var fehler = _RechnungsRabattSpeicherer.SpeichereLieferantenrabattBeiEinfachemRabattmodell(_ServerParameter, rechnung);
            if (fehler.HatFehler())
                _Fehler.AddRange(fehler);
        }

        InvRechnungskopf _ErmittleAktuellsteRechnungFuer(int lieferant)
        {
            // Newest by invoice date wins; on equal dates the higher IvokKeyIvok wins, e.g. two
            // invoices of the same day with keys 10 and 12 yield 12.
            return _RechnungenAbgeglichen.Where(x => x.IvokKeyLief.Equals(lieferant) && x.RechnungsBetrag > 0).OrderByDescending(y => y.Rechnungsdatum).ThenByDescending(y =>y.IvokKeyIvok).FirstOrDefault();
        }

        IList<int> _ErmittleLieferanten()
        {
            // Yields each supplier key once, in the order its first reconciled invoice appears.
            return _RechnungenAbgeglichen.GroupBy(p => new
            {
                p.IvokKeyLief
            }).Select(x => x.First().IvokKeyLief).ToList();
        }

        /// <summary>
        /// Passes the database access on to the price-transfer executor and the discount saver,
        /// which hands it further to its option service and supplier discount saver.
        /// </summary>
        public void InitialisiereImplementation(IDbZugriff dbZugriff)
        {
            _AusfuehrerUebernehmeRechnungspreise.InitialisiereAusfuehrer(dbZugriff);
            _RechnungsRabattSpeicherer.InitialisiereDbzugriff(dbZugriff);
        }

        void _Initialisiere()
        {
            // Fresh per call, so errors and reconciled invoices from a previous batch never carry
            // over into the next.
            _Fehler = new FehlerObjekt();
            _RechnungenAbgeglichen = new List<InvRechnungskopf>();
        }

        FehlerObjekt _PruefeParameter(ServerParameter serverParameter, IList<InvRechnungskopf> rechnungen, InvRechnungsBuchungsParameter buchungsParameter)
        {
            if (serverParameter == null)
                throw new ArgumentNullException(nameof(serverParameter));

            if (rechnungen == null)
                throw new ArgumentNullException(nameof(rechnungen));

            if (buchungsParameter == null)
                throw new ArgumentNullException(nameof(buchungsParameter));

            // Finished or cancelled invoices reject the whole batch with an error object rather
            // than an exception, and none of the arguments are stored.
            if (rechnungen.Any(r => r.Erledigt || r.Rechnungsstatus == Rechnungsstatus.Storno))
                return new FehlerObjekt(ElvoNex.Resourcen.StaticsResourcen.Resourcen["ErledigteRechnungenBuchenFehler"], null, FehlerNummer.Programmfehler);

            _ServerParameter = serverParameter;
            _Rechnungen = rechnungen;
            _BuchungsParameter = buchungsParameter;

            return new FehlerObjekt();
        }
    }
}
