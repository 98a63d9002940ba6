/*
 * Logs distribution changes for order positions in blocks of 50. Each block is split into two
 * groups. Positions without KeyWpags entries are logged as dispos, and the nonzero KeyWpags keys
 * of all positions are logged as goods receipts. Errors from every call are merged into one
 * FehlerObjekt.
 */
using System.Collections.Generic;
using System.Linq;
using ElvoNex;
using ElvoNex.Implementationen.Buchungen;
using ElvoNex.GlobaleDefinitionen.Basis.Backend;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Extensions;

namespace Implementationen
{
    public class VerteilungsaenderungProtokollierer : IVerteilungsaenderungProtokollierer
    {
        public VerteilungsaenderungProtokollierer()
            : this(new VlogImplementation())
        {
        }

        public VerteilungsaenderungProtokollierer(IVlogService vlogService)
        {
            _VlogService = vlogService;
        }

        public FehlerObjekt Protokolliere(ServerParameter parameter, IList<BpagParameter> parameterListe, int verteilung)
        {
            // Without entries, nothing is logged and a new FehlerObjekt is returned before any
            // field is set.
            if (!parameterListe.HatElemente())
            {
                return new FehlerObjekt();
            }
            _Initialisiere(parameter, parameterListe, verteilung);
            _FuehreAktualisierungDurch();
            return _Fehler;
        }

        private void _FuehreAktualisierungDurch()
        {
            // Walks the list in steps of _Block; for example, 120 entries give blocks of 50, 50
            // and 20.
            for (int i = 0; i < _ParameterListe.Count; i += _Block)
            {
                var aktuelleTeilliste= _ParameterListe.Skip(i).Take(_Block).ToList();
                _Fehler.AddRange(_Aktualisiere(aktuelleTeilliste));
            } 
        }

        private FehlerObjekt _Aktualisiere(IList<BpagParameter> liste)
        {
            var fehler = new FehlerObjekt();
            // Dispos are logged before goods receipts for the same block, and both results are
            // added even if the first reports errors.
            fehler.AddRange(_ProtokolliereFuerDispos(liste));
            fehler.AddRange(_ProtokolliereFuerWareneingang(liste));
            return fehler;
        }

        private FehlerObjekt _ProtokolliereFuerDispos(IEnumerable<BpagParameter> bestellpositionen)
        {
            var nurDispos = bestellpositionen.Where(x => !x.KeyWpags.HatElemente()).ToList();

            // The service is called only when there is something to log.
            if (nurDispos.HatElemente())
            {
                return _VlogService.ProtokolliereFuerDispo(_ServerParameter, nurDispos, _Verteilung);
            }
            return new FehlerObjekt();
        }

        private FehlerObjekt _ProtokolliereFuerWareneingang(IEnumerable<BpagParameter> bestellpositionen)
        {
            // Null lists are treated as empty and zero keys are dropped, so a position whose
            // KeyWpags holds only zeros is logged in neither group.
            var nurWareneingang = bestellpositionen.SelectMany(x => x.KeyWpags ?? new List<int>()).Where(y => y != 0).ToList();

            if (nurWareneingang.HatElemente())
            {
                return _VlogService.ProtokolliereFuerWareneingang(_ServerParameter, nurWareneingang, _Verteilung);
            }
            return new FehlerObjekt();
        }

        private void _Initialisiere(ServerParameter parameter, IList<BpagParameter> parameterListe, int verteilung)
        {
            _ServerParameter = parameter;
            _ParameterListe = parameterListe;
            _Verteilung = verteilung;
            // A fresh error collector on every call keeps errors from earlier calls out of the
            // result.
            _Fehler = new FehlerObjekt();
        }

        private const int _Block = 50;

        private readonly IVlogService _VlogService;
        private ServerParameter _ServerParameter;
        private IList<BpagParameter> _ParameterListe;
        private int _Verteilung;
        private FehlerObjekt _Fehler;
    }
}
