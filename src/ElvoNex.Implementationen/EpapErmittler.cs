/*
 * Loads the Epap access data of one branch: HoleFuer checks its inputs, then asks the service for
 * the records whose epap_key_fili equals keyFili. Each call starts a fresh Fehler. A failed check
 * or service call is recorded there and returns an empty list instead of throwing, so callers
 * check Fehler to tell no records from an error.
 */
using System;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;
using Implementationen;
using System.Collections.Generic;

namespace ElvoNex.Implementationen
{
    public class EpapErmittler : IEpapErmittler
    {
        private readonly IEpapService _EpapService;

        /// <summary>
        /// Stays null until HoleFuer is first called.
        /// </summary>
        public FehlerObjekt Fehler { get; private set; }

        public EpapErmittler() : this(new EpapImplementation()) { }

        public EpapErmittler(IEpapService epapService)
        {
            _EpapService = epapService;
        }

        public IList<Epap> HoleFuer(ServerParameter parameter, int keyFili)
        {
            _ErstelleFehlerObjekt();

            if (!_PruefeParameter(parameter, keyFili))
                return new List<Epap>();

            return _HoleFuer(parameter, keyFili);
        }

        private void _ErstelleFehlerObjekt()
        {
            Fehler = new FehlerObjekt();
        }

        private bool _PruefeParameter(ServerParameter parameter, int keyFili)
        {
            if (parameter == null)
            {
                Fehler.Add("ServerParameter wurde nicht übergeben.");
                return false;
            }

            // Zero and negative keys count as missing.
            if (keyFili <= 0)
            {
                Fehler.Add("Filiale wurde nicht übergeben.");
                return false;
            }

            return true;
        }

        private IList<Epap> _HoleFuer(ServerParameter parameter, int keyFili)
        {
            try
            {
                return _EpapService.HoleAlleFuerFilter(parameter, _ErstelleFilterFuerFiliale(keyFili));
            }
            catch (Exception ex)
            {
                var fehlermeldung = string.Format("EpapErmittler: HoleFuer Fehler beim Holen der Zugangsdaten für die Filiale (KeyFili: {0}).", keyFili);

                // The exception goes only to the log; Fehler gets just the message with the key.
                LogSchreiber.SchreibeLogEintrag(LogLevel.Error, fehlermeldung, parameter.UserId, "IPOS", ex);

                Fehler.AddRange(new FehlerObjekt(fehlermeldung));

                return new List<Epap>();
            }
        }

        private IList<Filterkriterium> _ErstelleFilterFuerFiliale(int keyFili)
        {
            return Filterkriterium.FilterkriterienFuer(Filtertyp.Normal, Operator.Gleich, "epap_key_fili", keyFili);
        }
    }
}
