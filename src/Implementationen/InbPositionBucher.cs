/*
 * Books an InbPosition or marks it as done, each inside one database transaction. Buche resets the
 * errors and wraps a single booking from the booking creator. Inside the transaction it hands the
 * data access to each collaborator, books, writes reductions and sets the Imda status to 9.
 * SetzeStatusAufErledigt instead sets the position status to 7, writes the kabp row if it is
 * missing and sets the Imda status to 4. Each later step runs only while no error is present, and
 * the caller receives the FehlerObjekt held in _Fehler when the transaction call returns.
 */
using System;
using System.Collections.Generic;
using ElvoNex.Datenzugriff;
using ElvoNex.Implementationen.Buchungen;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class InbPositionBucher : IInbPositionBucher
    {
        private const int _ImdaStatusErledigt = 4;
        private const int _ImdaStatusGebucht = 9;
        private const int _KabpStatusBereitsKorrigiert = 7;
        /// <summary>
        /// Static, so each constructor call replaces the factory that the _DbSession of every
        /// instance uses.
        /// </summary>
        private static IDbSessionFactory _DbSessionFactory;
        private readonly IInbBuchungErsteller _InbBuchungErsteller;
        private readonly IBuchungsverarbeiter _Buchungsverarbeiter;
        private readonly IImdaService _ImdaService;
        private readonly IKabpSchreiber _KabpSchreiber;
        private readonly IKareSchreiber _KareSchreiber;
        private IList<IBuchung> _Buchungen;
        private ServerParameter _ServerParameter;
        private InbPosition _InbPosition;
        private FehlerObjekt _Fehler;

        public InbPositionBucher() : this(new InbBuchungErsteller(), new Buchungsverarbeiter(), new ImdaImplementation(), 
            new KabpSchreiber(), new KareSchreiber(), new DbSessionFactory()) { }

        /// <summary>
        /// Opens a new session on each call; each public operation calls it once.
        /// </summary>
        internal readonly Func<IDbSession> _DbSession = () => _DbSessionFactory.CreateSession();

        /// <summary>
        /// Internal and assignable, so code in the same assembly can change how Buche creates its
        /// error object.
        /// </summary>
        internal Func<FehlerObjekt> _InitialisiereFehler = () => new FehlerObjekt();

        public InbPositionBucher(IInbBuchungErsteller inbInbBuchungErsteller, 
            IBuchungsverarbeiter buchungsverarbeiter,
            IImdaService imdaService, IKabpSchreiber kabpSchreiber, IKareSchreiber kareSchreiber, IDbSessionFactory factory)
        {
            _InbBuchungErsteller = inbInbBuchungErsteller;
            _Buchungsverarbeiter = buchungsverarbeiter;
            _ImdaService = imdaService;
            _KabpSchreiber = kabpSchreiber;
            _KareSchreiber = kareSchreiber;
            _DbSessionFactory = factory;
        }

        public FehlerObjekt Buche(ServerParameter serverParameter, InbPosition inbPosition)
        {
            _PruefeParameter(serverParameter, inbPosition);
            _Buche();
            return _Fehler;
        }

        public FehlerObjekt SetzeStatusAufErledigt(ServerParameter serverParameter, InbPosition inbPosition)
        {
            _PruefeParameter(serverParameter, inbPosition);
            // _Fehler is not reset here, because _SchreibeKabp assigns it before it is first read.
            _DbSession().FuehreInTransaktionAus(_SchreibeDaten);
            return _Fehler;
        }

        private FehlerObjekt _SchreibeDaten(IDbZugriff dbZugriff)
        {
            _InitialisiereImplementationen(dbZugriff);
            _SchreibeKabp();
            if (!_Fehler.HatFehler()) _SetzeStatusAuf(_ImdaStatusErledigt);
            
            return _Fehler;
        }

        private void _SchreibeKabp()
        {
            // This changes the caller's position object, so status 7 stays on it after the call.
            _InbPosition.kabp_status = _KabpStatusBereitsKorrigiert;
            _Fehler = _KabpSchreiber.SchreibeWennNichtVorhanden(_ServerParameter, _InbPosition);
        }

        private void _Buche()
        {
            _Initialisiere();
            _ErzeugeBuchung();
            _FuehreBuchungDurch();
        }

        private void _FuehreBuchungDurch()
        {
            _DbSession().FuehreInTransaktionAus(_BucheUndSetzeStatus);
        }

        private FehlerObjekt _BucheUndSetzeStatus(IDbZugriff dbZugriff)
        {
            _InitialisiereImplementationen(dbZugriff);
            // The processor adds its errors into _Fehler, while the later writers replace _Fehler
            // with their own result instead of adding to it.
            _Buchungsverarbeiter.Buche(_Buchungen, _Fehler);
            if (_Fehler.HatFehler()) return _Fehler;
            if (!_Fehler.HatFehler()) _SchreibeReduzierung();
            if (!_Fehler.HatFehler()) _SetzeStatusAuf(_ImdaStatusGebucht);


            return _Fehler;
        }

        private void _SchreibeReduzierung()
        {
            _Fehler = _KareSchreiber.SchreibeReduzierungen(_ServerParameter, _InbPosition);
        }

        private void _InitialisiereImplementationen(IDbZugriff dbZugriff)
        {
            _Buchungsverarbeiter.InitialisiereVerarbeiter(dbZugriff);
            _ImdaService.InitialisiereImplementation(dbZugriff);


            _KabpSchreiber.InitialisiereImplementation(dbZugriff);
            _KareSchreiber.InitialisiereImplementation(dbZugriff);
        }

        /// <summary>
        /// Both arguments are stored in fields that the transaction callbacks read, so each call
        /// overwrites the state of any earlier call on the same instance.
        /// </summary>
        private void _PruefeParameter(ServerParameter serverParameter, InbPosition inbPosition)
        {
            if (serverParameter == null)
            {
                throw new ArgumentNullException("serverParameter");
            }
            if (inbPosition == null)
            {
                throw new ArgumentNullException("inbPosition");
            }

            _ServerParameter = serverParameter;
            _InbPosition = inbPosition;
        }

        private void _Initialisiere()
        {
           _Fehler = _InitialisiereFehler();
        }
        private void _ErzeugeBuchung()
        {
            _Buchungen = new List<IBuchung>
            {
                _InbBuchungErsteller.ErstelleBuchungFuer(_ServerParameter, _InbPosition)
            };
        }

        /// <summary>
        /// The int constants 4 and 9 convert implicitly to byte because they are constants in
        /// range. The Imda row is addressed by the position's import type, import number and record
        /// number.
        /// </summary>
        private void _SetzeStatusAuf(byte imdaStatus)
        {
            _Fehler = _ImdaService.SetzeStatusFuer(_ServerParameter, imdaStatus, 
                                                _InbPosition.ImportTyp, 
                                                _InbPosition.ImportNr, 
                                                _InbPosition.SatzNr);
        }
    }
}
