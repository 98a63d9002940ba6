/*
 * Loads a supplier's purchase conditions through the condition service, extends them with article
 * condition groups and derives discount and EK net values from the result. HoleKonditionenFuer
 * fetches the data and lets the condition extender add groups to its AkekListe in place. It then
 * copies the groups the extender created into Konditionsgruppen. Both Berechne methods pass the
 * loaded parameters to a DispoPlusEkNettoBerechner.
 */
using System.Collections.Generic;
using ElvoNex.Datenzugriff;
using ElvoNex.Implementationen.Buchungen;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Extensions;

namespace Implementationen
{
    public class LieferantenKonditionenErmittler : ILieferantenKonditionenErmittler
    {
        private const int _KeyFili0 = 0;
        private readonly IAkekService _AkekService;
        private readonly IDispoPlusEkNettoBerechner _DispoPlusEkNettoBerechner;
        private readonly IEinkaufsKonditionenErweiterer _EinkaufsKonditionenErweiterer;
        private ErweiterteRabattParameter _ErweiterteRabattParameter;

        /// <summary>
        /// Groups created by the most recent HoleKonditionenFuer. The list is replaced at the start
        /// of each such call, so entries never pile up across calls.
        /// </summary>
        public IList<Akek> Konditionsgruppen { get; private set; }

        public LieferantenKonditionenErmittler() 
            : this(new AkekImplementation(), new EinkaufsKonditionenErweiterer())
        {
        }

        public LieferantenKonditionenErmittler(IAkekService akekService, IEinkaufsKonditionenErweiterer einkaufsKonditionenErweiterer)
        {
            _AkekService = akekService;
            _EinkaufsKonditionenErweiterer = einkaufsKonditionenErweiterer;
            // The calculator is always created here and cannot be passed in from outside.
            _DispoPlusEkNettoBerechner = new DispoPlusEkNettoBerechner();
        }

        public void Initialisiere(IDbZugriff dbZugriff)
        {
            _AkekService.InitialisiereImplementation(dbZugriff);
        }

        public decimal ErmittleRabattFuer(ServerParameter serverParameter, KonditionFilterParameter filterParameter)
        {
            _ErweiterteRabattParameter = HoleKonditionenFuer(serverParameter, filterParameter);
            // Gives the discount for branch key 0; the loaded parameters are also kept in a field.
            return BerechneEinkaufskonditionFuerEineFiliale(_KeyFili0, _ErweiterteRabattParameter);
        }

        public ErweiterteRabattParameter HoleKonditionenFuer(ServerParameter parameter, KonditionFilterParameter filterParameter)
        {
            _InitialisiereKonditiongruppen();

            var erweiterteRabattParameter = _AkekService.HoleRabattkalkulationFuer(parameter, filterParameter);

            _ErweitereEinkaufkonditionUmKonditiondsgruppen(parameter, filterParameter, erweiterteRabattParameter);

            return erweiterteRabattParameter;
        }

        private void _InitialisiereKonditiongruppen()
        {
            Konditionsgruppen = new List<Akek>();
        }

        private void _ErweitereEinkaufkonditionUmKonditiondsgruppen(ServerParameter parameter, KonditionFilterParameter filterParameter, ErweiterteRabattParameter erweiterteRabattParameter)
        {
            _EinkaufsKonditionenErweiterer.ErweitereUmKonditionsgruppen(parameter, filterParameter, erweiterteRabattParameter.AkekListe);
            // Must come after the extension, because the extender fills its Konditionsgruppen only
            // during ErweitereUmKonditionsgruppen.
            Konditionsgruppen.AddRange(_EinkaufsKonditionenErweiterer.Konditionsgruppen);
        }

        public decimal BerechneEinkaufskonditionFuerEineFiliale(int keyFili, ErweiterteRabattParameter erweiterteRabattParameter)
        {
            // Without parameters the discount is 0 instead of an exception.
            return erweiterteRabattParameter == null ? 0 : _DispoPlusEkNettoBerechner.BerechneRabatt(keyFili, erweiterteRabattParameter);
        }

        public decimal BerechneEkNetto(int keyFili, decimal ekBrutto, decimal kosten, ErweiterteRabattParameter erweiterteRabattParameter)
        {
            // Without parameters the EK net value is 0, whatever ekBrutto and kosten are.
            return erweiterteRabattParameter == null ? 0 : _DispoPlusEkNettoBerechner.BerechneEkNetto(keyFili, ekBrutto, kosten, erweiterteRabattParameter);
        }
    }
}
