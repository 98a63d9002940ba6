/*
 * Stores the free discounts of a supplier under type "L" and the supplier key. If the list holds
 * no nonzero discount, the matching head record is deleted. Otherwise a head is looked up and
 * created only when it is missing, then each given discount is copied into a new record with a
 * running position number and saved. Inputs and the optional database access are kept in fields,
 * so SpeichereRabatte relies on _Initialisiere running first.
 */
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using ElvoNex.GlobaleDefinitionen.Basis.Backend;
using ElvoNex.Implementationen.Buchungen;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class LieferantenRabatteSpeicherer : ILieferantenRabatteSpeicherer
    {
        public LieferantenRabatteSpeicherer()
            : this(new RabkImplementation(), new RabfImplementation())
        {
        }

        public LieferantenRabatteSpeicherer(IRabkService rabkService, IRabfService rabfService)
        {
            _RabkService = rabkService;
            _RabfService = rabfService;
        }

        /// <summary>
        /// Optional: when this is called, discounts are later saved in the existing transaction of
        /// this access; without it they are saved without a transaction.
        /// </summary>
        public void InitialisiereDbzugriff(IDbZugriff dbZugriff)
        {
            _DbZugriff = dbZugriff;
            _RabkService.InitialisiereImplementation(dbZugriff);
            _RabfService.InitialisiereImplementation(dbZugriff);
        }

        public FehlerObjekt SpeichereRabatte(ServerParameter serverParameter, int keyLief, IList<Rabf> rabatte)
        {
            _Initialisiere(serverParameter, keyLief, rabatte);
            if (_RabattlisteIstLeer())
            {
                return _LoescheRabattkopf();
            }
            var fehlerobjekt = _SpeichereRabattkopf();
            // The discounts are saved only when the head save reported no error; otherwise the
            // head's error is returned.
            return !fehlerobjekt.HatFehler() ? _SpeichereFreieRabatte() : fehlerobjekt;
        }

        private void _Initialisiere(ServerParameter serverParameter, int keyLief, IList<Rabf> rabatte)
        {
            _ServerParameter = serverParameter;
            _KeyLief = keyLief;
            _Rabatte = rabatte;
        }

        private bool _RabattlisteIstLeer()
        {
            // The list counts as empty when it is null, has no entries, or has only zero
            // discounts. For example, rates 0 and 0 delete the head, while rates 0 and 5 save both
            // entries, including the zero one.
            return _Rabatte == null || !_Rabatte.Any() || _Rabatte.Count(x => x.rabf_rabatt != 0).Equals(0);
        }

        private FehlerObjekt _LoescheRabattkopf()
        {
            var filter = _ErstelleRabkFilterFuer();
            return _RabkService.LoescheFuerFilter(_ServerParameter, filter);
        }

        private FehlerObjekt _SpeichereRabattkopf()
        {
            var rabk = _ErmittleRabattkopfFuer();
            // An existing head is kept unchanged and reported as success.
            if (rabk != null)
                return new FehlerObjekt();
            rabk = _ErstelleRabattkopfFuer();
            return _RabkService.Speichere(_ServerParameter, rabk);
        }

        private Rabk _ErmittleRabattkopfFuer()
        {
            var filter = _ErstelleRabkFilterFuer();
            return _RabkService.HoleAlleFuerFilter(_ServerParameter, filter).FirstOrDefault();
        }

        private Rabk _ErstelleRabattkopfFuer()
        {
            var rabk = new Rabk();
            rabk.rabk_typ = _RabattTyp;
            // The head key is the supplier key, and the head's aaus key is set to 0.
            rabk.rabk_key_rabk = _KeyLief;
            rabk.rabk_key_aaus = 0;
            rabk.rabk_mandant = _ServerParameter.Mandant;
            rabk.Status = ElementStatus.Neu;
            return rabk;
        }

        private FehlerObjekt _SpeichereFreieRabatte()
        {
            byte counter = 0;
            // Position numbers start at 1 and follow list order because counter is
            // pre-incremented, so three discounts get 1, 2 and 3.
            var rabfListe = _Rabatte.Select((rabatt) => _ErstelleFreienRabattFuer(rabatt, ++counter)).ToList();
            return _DbZugriff != null ? _RabfService.SpeichereListeInBestehenderTransaktion(_ServerParameter, rabfListe, _DbZugriff) : _RabfService.SpeichereListeOhneTransaktion(_ServerParameter, rabfListe);
        }

        private Rabf _ErstelleFreienRabattFuer(Rabf rabatt, byte counter)
        {
            // Builds a new record instead of reusing the input, so type, head key and client come
            // from this class and only the listed fields come from the caller.
            var rabf = new Rabf();
            rabf.Mandant = _ServerParameter.Mandant;
            rabf.rabf_posnr = counter;
            rabf.rabf_typ = _RabattTyp;
            rabf.rabf_key_rabk = _KeyLief;
            rabf.rabf_key_aaus = rabatt.rabf_key_aaus;
            rabf.rabf_aktiv = rabatt.rabf_aktiv;
            rabf.rabf_bez = rabatt.rabf_bez;
            rabf.rabf_rabatt = rabatt.rabf_rabatt;
            rabf.rabf_additiv = rabatt.rabf_additiv;
            rabf.Status = ElementStatus.Neu;
            return rabf;
        }

        private IList<Filterkriterium> _ErstelleRabkFilterFuer()
        {
            return new List<Filterkriterium>
                   {
                       Filterkriterium.FilterkriteriumFuer<Rabk>
                           (Filtertyp.And, Operator.Gleich, r => r.rabk_typ, _RabattTyp),
                       Filterkriterium.FilterkriteriumFuer<Rabk>
                           (Filtertyp.And, Operator.Gleich, r => r.rabk_key_rabk, _KeyLief)
                   };
        }

        private const string _RabattTyp = "L";

        private readonly IRabkService _RabkService;
        private readonly IRabfService _RabfService;

        private ServerParameter _ServerParameter;
        private int _KeyLief;
        private IList<Rabf> _Rabatte;
        private IDbZugriff _DbZugriff;
    }
}
