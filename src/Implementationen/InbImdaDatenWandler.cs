/*
 * Converts a list of Imda records into InbPositions, using one converter per record obtained from
 * the factory. Zerlege checks the list, resets the error object and the result list, then
 * processes the records in order. Errors from the factory or from a converter are collected and
 * only that record is skipped, so one bad record does not stop the rest. InbPositionen exposes the
 * result list of the most recent Zerlege call.
 */
using GlobaleDefinitionen;
using System.Collections.Generic;
using System;

namespace Implementationen
{
    public class InbImdaDatenWandler : IInbImdaDatenWandler
    {
        private readonly IInbDatenZerlegerFabrik _InbDatenZerlegerFabrik;
        private IList<Imda> _ImdaListe;
        private FehlerObjekt _Fehler;
        private IList<InbPosition> _InbPositionen;
        public IList<InbPosition> InbPositionen
        {
            get { return _InbPositionen; }
        }
        public InbImdaDatenWandler() : this(new InbDatenZerlegerFabrik()) {}
        public InbImdaDatenWandler(IInbDatenZerlegerFabrik inbDatenZerlegerFabrik)
        {
            _InbDatenZerlegerFabrik = inbDatenZerlegerFabrik;
        }


        public FehlerObjekt Zerlege(IList<Imda> imdaliste)
        {
            _PruefeParameter(imdaliste);
            _Initialisiere();
            _Zerlege();
            return _Fehler;
        }

        private void _Zerlege()
        {
            IInbDatenZerleger zerleger;
            FehlerObjekt fehlerObjekt;
            foreach (Imda imda in _ImdaListe) {
                zerleger = _ErstelleZerleger(imda);
                // A factory failure has already been written into _Fehler by _ErstelleZerleger.
                if (zerleger == null) continue;
                

                fehlerObjekt = zerleger.Zerlege(imda);
                // A record with errors contributes only its messages, never a position.
                if (fehlerObjekt.HatFehler())
                {
                    _Fehler.AddRange(fehlerObjekt);
                    continue;
                }

                if (zerleger.InbPosition == null) continue;
                _InbPositionen.Add(zerleger.InbPosition);
            }
        }

        private IInbDatenZerleger _ErstelleZerleger(Imda pos)
        {
            try
            {
                return _InbDatenZerlegerFabrik.Erzeuge(pos);
            }
            catch (Exception ex)
            {
                _Fehler.Add(ex.ToString());
            }
            return null;
        }

        private void _Initialisiere()
        {
            // Fresh objects on each call, so errors or positions from an earlier run never appear
            // in this result.
            _Fehler = new FehlerObjekt();
            _InbPositionen = new List<InbPosition>();
        }

        private void _PruefeParameter(IList<Imda> imdaliste)
        {
            if (imdaliste == null)
            {
                throw new ArgumentNullException("imdaliste");
            }
            _ImdaListe = imdaliste;
        }
    }
}
