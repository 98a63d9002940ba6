/*
 * Copies a supplier's discount records into new article-level discount records.
 * UebernehmeLieferantenRabatt stores the server parameters and target keys in fields, then loads
 * the head, quantity and free discount rows whose key field equals the supplier key and whose type
 * is "L"; with no head rows nothing further is loaded or saved. From each loaded row a new row
 * with type "A", the target keys, the copied values and status Neu is built and saved through the
 * matching service: heads first, then quantity, then free discounts. All save results are merged
 * into one FehlerObjekt, and an exception is logged and turned into a single error message.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ElvoNex.Datenzugriff;
using Implementationen;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public class LieferantenRabattUebernehmer : ILieferantenRabattUebernehmer
    {
        private readonly IRabkService _RabkService;
        private readonly IRabmService _RabmService;
        private readonly IRabfService _RabfService;
        /// <summary>
        /// State of the current transfer, set at the start of _UebernehmeRabatte and read by the
        /// builder methods instead of being passed as parameters.
        /// </summary>
        private ServerParameter _ServerParameter;
        private int _KeyAgru;
        private byte _KeyAaus;

        /// <summary>
        /// Wires the concrete Rabk, Rabm and Rabf implementations; the second constructor takes the
        /// three services from the caller.
        /// </summary>
        public LieferantenRabattUebernehmer() 
            :this(new RabkImplementation(),new RabmImplementation(),new RabfImplementation()) 
        {}

        public LieferantenRabattUebernehmer(IRabkService rabkService, IRabmService rabmService, IRabfService rabfService)
        {
            _RabkService = rabkService;
            _RabmService = rabmService;
            _RabfService = rabfService;
        }

        /// <summary>
        /// Hands the same database access to all three services, so reads and saves of heads,
        /// quantity and free discounts go through one access object.
        /// </summary>
        public void InitialisiereImplementation(IDbZugriff dbZugriff)
        {
            _RabkService.InitialisiereImplementation(dbZugriff);
            _RabmService.InitialisiereImplementation(dbZugriff);
            _RabfService.InitialisiereImplementation(dbZugriff);
        }

        /// <summary>
        /// Never throws to the caller: errors come back in the returned FehlerObjekt, and an
        /// exception is logged and reduced to one generic message.
        /// </summary>
        public FehlerObjekt UebernehmeLieferantenRabatt(ServerParameter serverParameter, int liefKeyLief, int keyAgru,byte keyAaus)
        {
            var fehlerObjekt = new FehlerObjekt();
            try
            {
                fehlerObjekt.AddRange(_UebernehmeRabatte(serverParameter, liefKeyLief, keyAgru,keyAaus));
            }
            catch (Exception e)
            {
                LogSchreiber.SchreibeException(e, _ServerParameter.UserId, "IPOS");
                fehlerObjekt.Add("Rabatte konnten nicht erzeugt und gespeichert werden.", null);
            }
            return fehlerObjekt;
        }

        private FehlerObjekt _UebernehmeRabatte(ServerParameter serverParameter, int liefKeyLief, int keyAgru,byte keyAaus)
        {
            var fehlerObjekt = new FehlerObjekt();
            _ServerParameter = serverParameter;
            _KeyAaus = keyAaus;
            _KeyAgru = keyAgru;

            var rabatte =
                _RabkService.HoleAlleFuerFilter(
                    serverParameter,
                    _ErstelleFilterkriterium(
                        "rabk_key_rabk",
                        "rabk_typ",
                        liefKeyLief));

            // Without head rows the quantity and free discounts are neither loaded nor saved, and
            // an empty FehlerObjekt is returned.
            if (!rabatte.Any())
                return fehlerObjekt;

            var mengenRabatte =
                _RabmService.HoleAlleFuerFilter(
                    serverParameter,
                    _ErstelleFilterkriterium(
                        "rabm_key_rabk",
                        "rabm_typ",
                        liefKeyLief));

            var freieRabatte =
                _RabfService.HoleAlleFuerFilter(
                    serverParameter,
                    _ErstelleFilterkriterium(
                        "rabf_key_rabk",
                        "rabf_typ",
                        liefKeyLief));

            fehlerObjekt.AddRange(_ErstelleUndSpeichereArtikelRabatte(rabatte, mengenRabatte, freieRabatte));
            return fehlerObjekt;
        }

        private FehlerObjekt _ErstelleUndSpeichereArtikelRabatte(IEnumerable<Rabk> rabattKopf, ObservableCollection<Rabm> mengenRabatte, ObservableCollection<Rabf> freieRabatte)
        {
            var fehlerObjekt = new FehlerObjekt();
            // All three saves run even if an earlier one reports errors, because each result is
            // only appended; the head rows are saved first.
            fehlerObjekt.AddRange(_ErstelleUndSpeichereRabattKopf(rabattKopf));
            fehlerObjekt.AddRange(_ErstelleUndSpeichereMengenRabatt(mengenRabatte));
            fehlerObjekt.AddRange(_ErstelleUndSpeichereFreieRabatte(freieRabatte));
            return fehlerObjekt;
        }

        private FehlerObjekt _ErstelleUndSpeichereRabattKopf(IEnumerable<Rabk> rabattKopf)
        {
            // The key field is read with the supplier key and written with the article key. For
            // example, rows with key 17 and type "L" for supplier 17 become rows with key keyAgru,
            // type "A" and key_aaus keyAaus. Only the mandant is copied from the head.
            var neuerRabattKopf = rabattKopf.Select(r => new Rabk
            {
                rabk_typ = "A",
                rabk_key_aaus = _KeyAaus,
                rabk_key_rabk = _KeyAgru,
                rabk_mandant = r.rabk_mandant,
                Status = ElementStatus.Neu
            }).ToList();
            return _RabkService.SpeichereListe(_ServerParameter, neuerRabattKopf);
        }

        private FehlerObjekt _ErstelleUndSpeichereFreieRabatte(ObservableCollection<Rabf> freieRabatte)
        {
            // An empty collection skips the service call and yields an empty FehlerObjekt.
            if (!freieRabatte.Any())
                return new FehlerObjekt();
            // Copies active flag, description, rate and position number unchanged; only type, keys
            // and status are replaced.
            var neueFreieRabatte = freieRabatte.Select(r => new Rabf
            {
                rabf_typ = "A",
                rabf_key_aaus = _KeyAaus,
                rabf_key_rabk = _KeyAgru,
                rabf_mandant = r.rabf_mandant,
                rabf_aktiv = r.rabf_aktiv,
                rabf_bez = r.rabf_bez,
                rabf_rabatt = r.rabf_rabatt,
                rabf_posnr = r.rabf_posnr,
                Status = ElementStatus.Neu
            }).ToList();
            return _RabfService.SpeichereListe(_ServerParameter, neueFreieRabatte);
        }

        private FehlerObjekt _ErstelleUndSpeichereMengenRabatt(ObservableCollection<Rabm> mengenRabatte)
        {
            if (!mengenRabatte.Any())
                return new FehlerObjekt();
            // Same mapping as for free discounts, with the threshold quantity rabm_abmenge copied
            // instead of a description.
            var neueMengenRabatte = mengenRabatte.Select(r => new Rabm
            {
                rabm_typ = "A",
                rabm_key_aaus = _KeyAaus,
                rabm_key_rabk = _KeyAgru,
                rabm_mandant = r.rabm_mandant,
                rabm_aktiv = r.rabm_aktiv,
                rabm_abmenge = r.rabm_abmenge,
                rabm_rabatt = r.rabm_rabatt,
                rabm_posnr = r.rabm_posnr,
                Status = ElementStatus.Neu
            }).ToList();
            return _RabmService.SpeichereListe(_ServerParameter, neueMengenRabatte);
        }

        /// <summary>
        /// Builds two equality criteria: the given key field equals the value, and the given type
        /// field equals "L", which restricts every read to supplier-level rows.
        /// </summary>
        private IList<Filterkriterium> _ErstelleFilterkriterium(string tabellenfeld, string typ,object wert)
        {
            return new List<Filterkriterium>
            {
                new Filterkriterium
                {
                    Filtertyp = Filtertyp.StandardFilter,
                    Operator = Operator.Gleich,
                    Tabellenfeld = tabellenfeld,
                    Wert = wert
                },
                new Filterkriterium
                {
                    Filtertyp = Filtertyp.StandardFilter,
                    Operator = Operator.Gleich,
                    Tabellenfeld = typ,
                    Wert = "L"
                }
            };
        }
    }
}
