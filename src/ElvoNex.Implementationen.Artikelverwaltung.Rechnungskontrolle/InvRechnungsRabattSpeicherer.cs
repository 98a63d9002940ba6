/*
 * Chooses between two ways of keeping an invoice's discount, driven by an integer option read
 * through the option service. Under model 1, which is also the default when the option is unset, a
 * single supplier discount built from the invoice header is saved. Under model 2 the work is
 * handed to the delta-condition saver. Each public method first validates its arguments and stores
 * them in instance fields, which the private helpers then read, and returns an empty error object
 * when the configured model does not match its path.
 */
using System;
using System.Collections.Generic;
using Implementationen;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Rechnungskontrolle
{
    public class InvRechnungsRabattSpeicherer : IInvRechnungsRabattSpeicherer
    {
        /// <summary>
        /// Key of the option whose integer value selects the discount model; it is compared against
        /// the two model constants below.
        /// </summary>
        const int _OptionRabattmodell = 1317;
        const int _RabattModellEinfach = 1;
        const int _RabattModellKonditionen = 2;

        readonly IOptiService      _OptiService;
        readonly ILieferantenRabatteSpeicherer _LieferantenRabatteSpeicherer;
        readonly IInvDeltaKonditionSpeicherer _DeltaKonditionSpeicherer;

        ServerParameter _ServerParameter;
        InvRechnungskopf _Rechnung;

        public InvRechnungsRabattSpeicherer():this(new OptiImplementation(), new LieferantenRabatteSpeicherer(), new InvDeltaKonditionSpeicherer())
        {
        }

        public InvRechnungsRabattSpeicherer(IOptiService optiService, ILieferantenRabatteSpeicherer lieferantenRabatteSpeicherer, IInvDeltaKonditionSpeicherer deltaKonditionSpeicherer)
        {
            _OptiService = optiService;
            _LieferantenRabatteSpeicherer = lieferantenRabatteSpeicherer;
            _DeltaKonditionSpeicherer = deltaKonditionSpeicherer;
        }

        public void InitialisiereDbzugriff(IDbZugriff dbZugriff)
        {
            _OptiService.InitialisiereImplementation(dbZugriff);
            _LieferantenRabatteSpeicherer.InitialisiereDbzugriff(dbZugriff);
        }

        /// <summary>
        /// Stores the arguments, then delegates to the delta-condition saver only when the option
        /// yields 2; for any other value, including the default 1, an empty error object comes
        /// back.
        /// </summary>
        public FehlerObjekt SpeichereDeltaRechnungsrabattBeiErweitertemRabattmodell(ServerParameter serverParameter, InvRechnungskopf rechnung)
        {
            _PruefeParameter(serverParameter, rechnung);

            if (!_ErmittleRabattmodell().Equals(_RabattModellKonditionen))
                return new FehlerObjekt();

            return _SpeichereDeltaRechnungsrabattBeiErweitertemRabattmodell();
        }

        FehlerObjekt _SpeichereDeltaRechnungsrabattBeiErweitertemRabattmodell()
        {
            return _DeltaKonditionSpeicherer.SpeichereKonditionen(_ServerParameter, _Rechnung);
        }

        /// <summary>
        /// Mirror of the delta path: with the option unset the default 1 matches, so a one-element
        /// list holding the discount from _ErstelleRabattAus is saved for the invoice's supplier.
        /// </summary>
        public FehlerObjekt SpeichereLieferantenrabattBeiEinfachemRabattmodell(ServerParameter serverParameter, InvRechnungskopf rechnung)
        {
            _PruefeParameter(serverParameter, rechnung);

            if (!_ErmittleRabattmodell().Equals(_RabattModellEinfach))
                return new FehlerObjekt();

            return _SpeichereLieferantenrabattBeiEinfachemRabattmodell();
        }

        FehlerObjekt _SpeichereLieferantenrabattBeiEinfachemRabattmodell()
        {
            var rabatt = new List<Rabf>{ _ErstelleRabattAus(_Rechnung) };

            return _LieferantenRabatteSpeicherer.SpeichereRabatte(_ServerParameter, _Rechnung.IvokKeyLief, rabatt);
        }

        Rabf _ErstelleRabattAus(InvRechnungskopf rechnung)
        {
            var rabatt = new Rabf();

            rabatt.rabf_aktiv = true;
            rabatt.rabf_typ = "L";
            rabatt.rabf_key_rabk = rechnung.IvokKeyLief;
            rabatt.rabf_key_aaus = (byte)0;
            // Description is the prefix plus the invoice number, e.g. invoice number 4711 gives
            // "RN 4711".
            rabatt.rabf_bez = "RN " + rechnung.Rechnungsnummer;
            rabatt.rabf_rabatt = rechnung.Rabatt;
            rabatt.rabf_additiv = true;
            rabatt.Status = ElementStatus.Neu;

            return rabatt;
        }

        int _ErmittleRabattmodell()
        {
            return _OptiService.HoleIntWertMitDefault(_ServerParameter, _OptionRabattmodell, _RabattModellEinfach);
        }

        void _PruefeParameter(ServerParameter serverParameter, InvRechnungskopf rechnung)
        {
            if (serverParameter == null)
                throw new ArgumentNullException(nameof(serverParameter));

            if (rechnung == null)
                throw new ArgumentNullException(nameof(rechnung));

            // Kept in fields so the parameterless private helpers can reach them; each public call
            // overwrites them, so those helpers rely on this having run first.
            _ServerParameter = serverParameter;
            _Rechnung = rechnung;
        }
    }
}
