/*
 * Fetches articles for a price action by driving four injected executors that share one database
 * access object. The work runs between the transaction start and end calls. First a temp table is
 * created and its name is written back into the caller's parameter object. Next the articles are
 * loaded, either new ones or those already in an existing action. Last, the profit and AQ executor
 * produces the result that is returned. The class derives from the stored-procedure base but uses
 * its own sequence, so the base hooks are empty or throw. Parameters and the result live in fields
 * between steps.
 */
using System;
using System.Data;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class PmaArtikelHoler : SpAusfuehrerBasis<PreismodulArtikelHolenParameter, PreismodulArtikelErgebnis>,
        IPmaArtikelHoler
    {
        private readonly IAusfuehrerPmaArtikelHoler _PmaArtikelHoler;
        private readonly IAusfuehrerPmaVorhandeneAktionArtikelHoler _PmaVorhandeneAktionArtikelHoler;
        private readonly IAusfuehrerPmaTempTabErsteller _PmaTempTabErsteller;
        private readonly IAusfuehrerPmaProfUndAqHoler _PmaProfUndAqHoler;

        private PreismodulArtikelErgebnis _Ergebnis;
        private PreismodulArtikelHolenParameter _ArtikelHolenParameter;

        public PmaArtikelHoler() : this(new AusfuehrerPmaArtikelHoler(), new AusfuehrerPmaVorhandeneAktionArtikelHoler(),
            new AusfuehrerPmaTempTabErsteller(), new AusfuehrerPmaProfUndAqHoler())
        {
        }

        public PmaArtikelHoler(IAusfuehrerPmaArtikelHoler pmaArtikelHoler,
            IAusfuehrerPmaVorhandeneAktionArtikelHoler pmaVorhandeneAktionArtikelHoler,
            IAusfuehrerPmaTempTabErsteller pmaTempTabErsteller,
            IAusfuehrerPmaProfUndAqHoler pmaProfUndAqHoler)
        {
            _PmaArtikelHoler = pmaArtikelHoler;
            _PmaVorhandeneAktionArtikelHoler = pmaVorhandeneAktionArtikelHoler;
            _PmaTempTabErsteller = pmaTempTabErsteller;
            _PmaProfUndAqHoler = pmaProfUndAqHoler;
        }

        public PreismodulArtikelErgebnis HoleNeueArtikel(ServerParameter serverParameter,
            PreismodulArtikelHolenParameter parameter)
        {
            _PruefParameter(serverParameter, parameter);
            _InitialisiereAbfragenAusfuehrer();

            _DbZugriff.TransaktionStartet();

            // The temp table comes first because its name is stored in _ArtikelHolenParameter,
            // which both later executors receive.
            _ErstelleTempTabelle();
            _HoleNeueArtikel();
            // The flag is true here and false in HoleVorhandenenArtikel, where the same executor
            // is called for articles already in the action.
            _BerechneAqUndProf(true);

            _DbZugriff.TransaktionBeendet();
            return _Ergebnis;
        }

        public PreismodulArtikelErgebnis HoleVorhandenenArtikel(ServerParameter serverParameter,
            PreismodulArtikelHolenParameter parameter)
        {
            _PruefParameter(serverParameter, parameter);
            _InitialisiereAbfragenAusfuehrer();

            _DbZugriff.TransaktionStartet();

            _ErstelleTempTabelle();
            _HoleVorhandeneArtikel();
            _BerechneAqUndProf(false);

            _DbZugriff.TransaktionBeendet();
            return _Ergebnis;
        }

        private void _BerechneAqUndProf(bool istNeuerArtikel)
        {
            // Only this executor's return value becomes the method result; the load steps' return
            // values are not used.
            _Ergebnis = _PmaProfUndAqHoler.Execute(_ServerParameter, _ArtikelHolenParameter, istNeuerArtikel);
        }

        private void _HoleNeueArtikel()
        {
            _PmaArtikelHoler.Execute(_ServerParameter, _ArtikelHolenParameter);
        }

        private void _HoleVorhandeneArtikel()
        {
            _PmaVorhandeneAktionArtikelHoler.Execute(_ServerParameter, _ArtikelHolenParameter);
        }

        private void _ErstelleTempTabelle()
        {
            var ergebnis = _PmaTempTabErsteller.Execute(_ServerParameter, _ArtikelHolenParameter);
            // This writes into the caller's parameter object, so the table name is still set on
            // that object after the call.
            _ArtikelHolenParameter.TempTabName = ergebnis.TempTabName;
        }

        private void _PruefParameter(ServerParameter serverParameter, PreismodulArtikelHolenParameter parameter)
        {
            if (serverParameter == null)
                throw new ArgumentNullException("serverParameter");
            if (parameter == null)
                throw new ArgumentNullException("parameter");

            // These fields are read by every later step; _ServerParameter is inherited from the
            // base class.
            _ServerParameter = serverParameter;
            _ArtikelHolenParameter = parameter;
        }

        private void _InitialisiereAbfragenAusfuehrer()
        {
            // The access object is created on the first call and reused by later calls on the same
            // instance.
            if (_DbZugriff == null)
                _DbZugriff = DatenzugriffFabrik.Erzeuge<IDbZugriff>();

            // All four executors receive the same access object, so they all work through the same
            // object that starts and ends the transaction.
            _PmaTempTabErsteller.InitialisiereAusfuehrer(_DbZugriff);
            _PmaArtikelHoler.InitialisiereAusfuehrer(_DbZugriff);
            _PmaVorhandeneAktionArtikelHoler.InitialisiereAusfuehrer(_DbZugriff);
            _PmaProfUndAqHoler.InitialisiereAusfuehrer(_DbZugriff);
        }

        /// <summary>
        /// Left empty because this class calls no stored procedure of its own.
        /// </summary>
        protected override void _SetzeSpAufruf()
        {
        }

        protected override IDataParameter[] _ErzeugeParameter(ServerParameter serverParameter,
            PreismodulArtikelHolenParameter buchungsparameter)
        {
            // The public methods bypass the base class's stored-procedure flow; any call through
            // that flow fails here.
            throw new NotSupportedException();
        }

        protected override PreismodulArtikelErgebnis _VerarbeiteFehler(Exception exception)
        {
            throw new NotSupportedException();
        }

        protected override PreismodulArtikelErgebnis _ErzeugeRueckgabewert()
        {
            throw new NotSupportedException();
        }
    }
}
