/*
 * Changes the distribution key of AnB positions after first recording the change through the
 * injected protokollierer. Parameters without Wpag keys go to the Bpag service, and all non-zero
 * Wpag keys from every parameter go to the Wpag service in one call.
 * AktualisiereVerteilungVorDemAnwenden wraps the positions of a BuchungVerteilung into a single
 * BpagParameter and takes the same path. Errors from the services are replaced by fixed messages
 * rather than passed on.
 */
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Buchungen;
using GlobaleDefinitionen.Extensions;
using Implementationen.Buchungen;
using ElvoNex.Implementationen.Buchungen;

namespace Implementationen
{
    public class AnbVerteilungAendernImplementation : IAnbVerteilungAendernImplementation
    {
        private readonly IWpagService _WpagImplementation;
        private readonly IBpagService _BpagImplementation;
        private readonly IVerteilungsaenderungProtokollierer _Protokollierer;


        public AnbVerteilungAendernImplementation()
            : this(new WpagImplementation(), new BpagImplementation(), new VerteilungsaenderungProtokollierer())
        {
        }

        public AnbVerteilungAendernImplementation(IWpagService wpagService, IBpagService bpagService, IVerteilungsaenderungProtokollierer verteilungsaenderungProtokollierer)
        {
            _WpagImplementation = wpagService;
            _BpagImplementation = bpagService;
            _Protokollierer = verteilungsaenderungProtokollierer;
        }

        public FehlerObjekt AendereVerteilung(ServerParameter serverParameter, IList<BpagParameter> parameterListe, int keyVert)
        {
            FehlerObjekt fehlerObjekt = _ProtokolliereVerteilungsaenderung(serverParameter, parameterListe, keyVert);
            
            // Logging must succeed first. A null or failed result stops the change and replaces
            // the detailed error with a fixed message.
            if (fehlerObjekt == null || fehlerObjekt.HatFehler())
            {
                return new FehlerObjekt("Verteilungsänderungen konnten nicht protokolliert werden.");
            }
            return _AendereVerteilung(serverParameter, parameterListe, keyVert);
        }

        private FehlerObjekt _AendereVerteilung(ServerParameter serverParameter, IList<BpagParameter> parameterListe, int keyVert)
        {
            // A parameter whose KeyWpags has elements is left out here, even if all its keys are
            // zero.
            List<BpagParameter> parameterOhneWpags = parameterListe.Where(x => !x.KeyWpags.HatElemente()).ToList();
            FehlerObjekt fehlerObjekt = _BpagImplementation.AendereVerteilung(serverParameter, parameterOhneWpags, keyVert);
            if (fehlerObjekt.HatFehler())
            {
                return new FehlerObjekt("Bpag konnte nicht aktualisiert werden.");
            }

            // Zero keys are dropped; for example, [0, 5] and [7] give [5, 7]. If nothing remains,
            // the Wpag service is not called.
            List<int> wpagKeys = parameterListe.SelectMany(x => x.KeyWpags).Where(y => y != 0).ToList();
            if (wpagKeys.HatElemente())
            {
                fehlerObjekt = _WpagImplementation.AktualisiereVerteilschluessel(serverParameter, wpagKeys, keyVert);
                if (fehlerObjekt.HatFehler())
                {
                    return new FehlerObjekt("Wpag konnte nicht aktualisiert werden.");
                }
            }

            return new FehlerObjekt();
        }

        private FehlerObjekt _ProtokolliereVerteilungsaenderung(ServerParameter serverParameter,  IList<BpagParameter> parameterListe, int keyVert)
        {
            return _Protokollierer.Protokolliere(serverParameter, parameterListe, keyVert);
        }

        public FehlerObjekt AktualisiereVerteilungVorDemAnwenden(ServerParameter serverParameter, BuchungVerteilung parameter)
        {
            // A null transfer or null Positionen returns an error before anything is logged.
            if (parameter == null)
            {
                return new FehlerObjekt("BuchungVerteilungTransfer ist null.");
            }
            if (parameter.Positionen == null)
            {
                return new FehlerObjekt("BuchungVerteilungTransfer hat keine Positionen.");
            }

            List<BpagParameter> bpagparameter = new List<BpagParameter>
            {
                new BpagParameter
                {
                    // Every position's KeyWpag, zeros included, goes into this one parameter; the
                    // zeros are removed later in _AendereVerteilung.
                    KeyWpags = parameter.Positionen.Select(x => x.KeyWpag).ToList(),
                }
            };

            return AendereVerteilung(serverParameter, bpagparameter, parameter.AusgewaehlteVerteilung.vert_key_vert);
        }
    }
}
