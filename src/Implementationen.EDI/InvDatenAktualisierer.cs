/*
 * Updates stored invoice data in a fixed order: article data on the positions first, then supplier
 * data from the supplier master, then supplier data from the article master. Each step runs only
 * while no error has been collected. Errors from all steps gather in one FehlerObjekt created
 * fresh per call. An exception is logged and added as error text instead of propagating.
 */
using System;
using GlobaleDefinitionen;

namespace Implementationen.EDI
{
    public class InvDatenAktualisierer : IInvDatenAktualisierer
    {
        private readonly IIvokService _IvokService;
        private readonly IIvopService _IvopService;
        private FehlerObjekt _Fehler;
        private ServerParameter _ServerParameter;

        public InvDatenAktualisierer() : this(new IvokImplementation(), new IvopImplementation()) { }

        public InvDatenAktualisierer(IIvokService ivokService, IIvopService ivopService)
        {
            _IvokService = ivokService;
            _IvopService = ivopService;
        }

        public FehlerObjekt AktualisiereInvoice(ServerParameter serverParameter)
        {
            _Initialisiere(serverParameter);
            // Errors are not reset between steps, so any earlier error blocks every later step.
            _AktualisiereInvoice();
            return _Fehler;
        }

        private void _Initialisiere(ServerParameter serverParameter)
        {
            _ServerParameter = serverParameter;
            _Fehler = new FehlerObjekt();
        }

        private void _AktualisiereInvoice()
        {
            try
            {
                _TrageArtikeldatenEin();
                if (_Fehler.HatFehler()) { return; }
                _TrageLieferantendatenEin();
            }
            catch (Exception ex)
            {
                ElvoNex.LogSchreiber.SchreibeException(ex, _ServerParameter.UserId, "InvoicDatenVerarbeiter");
                // The full exception text becomes the error message, so the caller sees it in the
                // returned FehlerObjekt.
                _Fehler.Add(ex.ToString(), null);
            }
        }

        private void _TrageArtikeldatenEin()
        {
            _Fehler.AddRange(_IvopService.AktualisiereArtikeldaten(_ServerParameter));
        }

        private void _TrageLieferantendatenEin()
        {
            _Fehler.AddRange(_IvokService.AktualisiereLieferantendatenAusLieferantenstamm(_ServerParameter));
            if (_Fehler.HatFehler()) { return; }
            _Fehler.AddRange(_IvokService.AktualisiereLieferantendatenAusArtikelstamm(_ServerParameter));
        }
    }
}
