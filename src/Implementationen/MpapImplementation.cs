/*
 * Service layer for the position rows (Mpap) of a marketplace price action; most calls go straight
 * to IMpapMapper. Before a price update, it reads the calculation mode from option 26 through
 * IOptiService and writes it into the price calculation object. The matrix route sorts the
 * action's positions by a key figure into the ranges of the price change matrix. It then runs one
 * mapper update per range, using that range's reduction. Updating a single article also rereads
 * its row so the caller gets the stored values back, and failures there are logged and returned as
 * a translated failure result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using ElvoNex;
using GlobaleDefinitionen;
using ElvoNex.Datenzugriff;
using ElvoNex.GlobaleDefinitionen;
using ElvoNex.GlobaleDefinitionen.Edi;

namespace Implementationen
{
    public class MpapImplementation : ImplementationenBasis<Mpap, IMpapMapper>, IMpapService
    {
        /// <summary>
        /// Source of the option value that selects the calculation mode for price updates.
        /// </summary>
        private readonly IOptiService _OptiService;

        public MpapImplementation() : this(new MpapMapper(), new OptiImplementation())
        {
        }

        public MpapImplementation(IMpapMapper mapper, IOptiService optiService) : base(mapper)
        {
            _OptiService = optiService;
        }

        public MpapImplementation(IMpapMapper mapper, IDbSessionFactory sessionFactory,
            IOptiService optiService) : base(mapper, sessionFactory)
        {
            _OptiService = optiService;
        }

        public FehlerObjekt SpeicherePreismodulArtikel(ServerParameter serverParameter, Mpak aktion, string filter, string amplFilter, int? keyAgru = null)
        {
            return Mapper.SpeichereNeuePositionen(serverParameter, aktion.mpak_key_mpak, aktion.mpak_ohne_bestand_laden,
                aktion.mpak_aktive_artikel_in_mapl, filter, amplFilter, keyAgru);
        }

        public FehlerObjekt AktualisierePositionspreise(ServerParameter serverParameter, int keyMpak, int? keyAgru = null)
        {
            return Mapper.AktualisierePositionspreise(serverParameter, keyMpak, keyAgru);
        }

        public FehlerObjekt AktualisiereBerechneteFelder(ServerParameter serverParameter,
            MpaPreismodulArtikelHolenParameter parameter)
        {
            return Mapper.AktualisiereBerechneteFelder(serverParameter, parameter);
        }

        public FehlerObjekt AktualisiereAbverkaufsquote(ServerParameter serverParameter,
            MpaPreismodulArtikelHolenParameter parameter)
        {
            return Mapper.AktualisiereAbverkaufsquote(serverParameter, parameter);
        }

        public FehlerObjekt AktualisiereProfitability(ServerParameter serverParameter, MpaPreismodulArtikelHolenParameter parameter)
        {
            return Mapper.AktualisiereProfitability(serverParameter, parameter);
        }

        public FehlerObjekt AktualisiereMarktplatzpreise(ServerParameter serverParameter, IList<Filterkriterium> filter, MarktplatzPreisBerechnung berechnung)
        {
            // Overwrites any calculation mode the caller set with the option value before the
            // mapper sees it.
            berechnung.KalkulationsBerechnungsart = _ErmittleKalkulationsart(serverParameter);
            return Mapper.AktualisiereMarktplatzpreise(serverParameter, filter, berechnung);
        }

        public FehlerObjekt AktualisiereMarktplatzpreiseAusMppr(ServerParameter serverParameter, int keyMpak, int? keyAgru = null)
        {
            return Mapper.AktualisiereMarktplatzpreiseAusMppr(serverParameter, keyMpak, keyAgru);
        }

        public FehlerObjekt AktualisiereMarktplatzpreiseEntferneAlleAusEinerAktion(ServerParameter serverParameter, int keyMpak)
        {
            return Mapper.AktualisiereMarktplatzpreiseEntferneAlleAusEinerAktion(serverParameter, keyMpak);
        }

        public FehlerObjekt AktualisiereMarktplatzpreiseEntferneAusgewaehlteArtikel(ServerParameter serverParameter,
            IList<MpaPreismodulArtikel> positionen)
        {
            return Mapper.AktualisiereMarktplatzpreiseEntferneAusgewaehlteArtikel(serverParameter, positionen);
        }

        private KalkulationsBerechnungsart _ErmittleKalkulationsart(ServerParameter serverParameter)
        {
            int wert = _OptiService.HoleIntWert(serverParameter, 26);
            // A plain enum cast accepts any stored integer, even one that matches no named member.
            return (KalkulationsBerechnungsart) wert;
        }

        /// <summary>
        /// Any exception from the update or the reread is logged under the user's id with the tag
        /// "IPOS". It is reported as the generic failure text, so callers never receive the
        /// exception itself.
        /// </summary>
        public Ergebnis<Mpap> AktualisierePreiseFuerEinenArtikel(ServerParameter serverParameter, MpaPreismodulArtikel artikel)
        {
            try
            {
                return _AktualisierePreiseFuerEinenArtikel(serverParameter, artikel);
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, serverParameter.UserId, "IPOS");
                return Ergebnis<Mpap>.Fehlschlag(string.Format(_Uebersetze(serverParameter.Sprache, "VorgangFehlgeschlagen")), null);
            }
        }

        private Ergebnis<Mpap> _AktualisierePreiseFuerEinenArtikel(ServerParameter serverParameter, MpaPreismodulArtikel artikel)
        {
            // The mapper writes the new prices first; the row is reread only when this reports no
            // error.
            FehlerObjekt aktualisierePositionspreisFehler = Mapper.AktualisierePreiseFuerEinenArtikel(serverParameter, artikel);
            if (aktualisierePositionspreisFehler.HatFehler())
            {
                // The log entry identifies the article by article number, size and marketplace
                // name.
                LogSchreiber.SchreibeLogEintrag(LogLevel.Error, string.Format("Fehler in MpapImplementation - _AktualisierePreiseFuerEinenArtikel. Fehler beim Aktualisieren der Marktplatzpreise für Artikel: {0} Größe: {1} Marktplatz: {2}.", artikel.agru_anr, artikel.grps_groesse, artikel.mapl_bezeichnung), serverParameter.UserId, "IPOS", null);
                return Ergebnis<Mpap>.Fehlschlag(string.Format(_Uebersetze(serverParameter.Sprache, "VorgangFehlgeschlagen")), null);
            }
            // Rereads the stored row so the success result carries the values after the update.
            Mpap positionEinesArtikels = _LadeArtikelFuer(serverParameter, artikel);
            if (positionEinesArtikels != null)
            {
                return Ergebnis<Mpap>.Erfolg(positionEinesArtikels);
            }
            // Reached when the update succeeded but no row matched the client, action key and
            // position key.
            LogSchreiber.SchreibeLogEintrag(LogLevel.Error, string.Format("Fehler in MpapImplementation - _AktualisierePreiseFuerEinenArtikel. Marktplatzpreise für Artikel: {0} Größe: {1} Marktplatz: {2} nicht gefunden.", artikel.agru_anr, artikel.grps_groesse, artikel.mapl_bezeichnung), serverParameter.UserId, "IPOS", null);
            return Ergebnis<Mpap>.Fehlschlag(string.Format(_Uebersetze(serverParameter.Sprache, "VorgangFehlgeschlagen")), null);
        }

        private Mpap _LadeArtikelFuer(ServerParameter serverParameter, 
            MpaPreismodulArtikel artikel)
        {
            // Three criteria narrow the read to one row: the client from the server parameters,
            // the action key and the position key of the article.
            List<Filterkriterium> marktplatzfilter = new List<Filterkriterium>()
            {
                new Filterkriterium(){Tabellenfeld = "mpap_mandant", Wert = serverParameter.Mandant},
                new Filterkriterium(){Tabellenfeld = "mpap_key_mpak", Wert = artikel.mpap_key_mpak},
                new Filterkriterium(){Tabellenfeld = "mpap_key_mpap", Wert = artikel.mpap_key_mpap}
            };

            ObservableCollection<Mpap> marktplatzpreise = Mapper.HoleAlleFuerFilter(serverParameter, marktplatzfilter);
            // Returns the first match, or null when the filter finds nothing.
            return marktplatzpreise.Any() ? marktplatzpreise.FirstOrDefault() : null;
        }
        public FehlerObjekt AktualisiereMarktplatzpreiseUeberMatrix(ServerParameter serverParameter, MarktplatzPreiseAktion aktion)
        {
            try
            {
                // Sets the calculation mode once; every matrix row's update reuses this same
                // calculation object.
                aktion.PreisBerechnung.KalkulationsBerechnungsart = _ErmittleKalkulationsart(serverParameter);
                return _AktualisierePreise(serverParameter, aktion);
            }
            catch(Exception ex)
            {
                // Unlike the single-article path, exceptions here are not logged; only their
                // message is returned.
                return new FehlerObjekt(ex.Message);
            }
        }

        private FehlerObjekt _AktualisierePreise(ServerParameter serverParameter, MarktplatzPreiseAktion aktion)
        {
            // Collects the errors of all row updates; a failing row does not stop the loop over
            // the remaining rows.
            FehlerObjekt fehlerNochmal = new FehlerObjekt();
            foreach (PreisAenderungsMatrix matrixZeile in aktion.PreisBerechnung.MatrixListe)
            {
                // Positions are tested anew for every row. With overlapping ranges, a position is
                // selected by each row it falls in and is updated more than once.
                List<MpaPreismodulArtikel> matrixPositionen = _HolePositionenFuerEineReduzierung(aktion, matrixZeile);
                // A row that selects no position causes no mapper call.
                if (matrixPositionen.Any())
                {
                    IList<Filterkriterium> filter = _ErstelleFilterFuerPositionen(aktion.Kopf.mpak_key_mpak, matrixPositionen);
                    decimal reduzierung = matrixZeile == null ? 0 : matrixZeile.Reduzierung;
                    // Writes the row's reduction into the shared calculation object before the
                    // update, so afterwards it still holds the last applied value. Example: rows
                    // 0–30 with reduction 10 and 31–60 with reduction 5, and positions with
                    // figures 12 and 45. This gives two updates, first with 10 and then with 5,
                    // leaving 5.
                    aktion.PreisBerechnung.WertPreisSenkung = reduzierung;
                    FehlerObjekt fehler = Mapper.AktualisiereMarktplatzpreise(serverParameter, filter, aktion.PreisBerechnung);
                    fehlerNochmal.AddRange(fehler);
                }
            }
            return fehlerNochmal;
        }

        private List<MpaPreismodulArtikel> _HolePositionenFuerEineReduzierung(
            MarktplatzPreiseAktion aktion,
            PreisAenderungsMatrix matrixZeile)
        {
            var gefundenePositionen = new List<MpaPreismodulArtikel>();

            foreach (MpaPreismodulArtikel preismodulArtikel in aktion.Positionen)
            {
                decimal kennzahl = _ErmittleKennzahl(preismodulArtikel, aktion.PreisBerechnung);
                // Ranges are inclusive at both ends, so a figure of exactly 30 matches a row 0–30
                // and also a row 30–60. A null row selects nothing and is skipped by the caller.
                if (matrixZeile != null && matrixZeile.Von <= kennzahl && kennzahl <= matrixZeile.Bis)
                {
                    gefundenePositionen.Add(preismodulArtikel);
                }
            }

            return gefundenePositionen;
        }

        /// <summary>
        /// Picks the figure by fixed priority: mpap_aq_prozent if AbverkaufsquoteVerwenden is set,
        /// otherwise mpap_prof_prozent for ProfitabilityVerwenden, otherwise mpap_vk_akt for
        /// VkAktVerwenden. With none set, every position gets 0, so only rows whose range includes
        /// 0 select anything.
        /// </summary>
        private decimal _ErmittleKennzahl(Mpap preismodulArtikel, MarktplatzPreisBerechnung marktplatzPreisBerechnung)
        {
            if (marktplatzPreisBerechnung.AbverkaufsquoteVerwenden)
            {
                return preismodulArtikel.mpap_aq_prozent;
            }
            if (marktplatzPreisBerechnung.ProfitabilityVerwenden)
            {
                return preismodulArtikel.mpap_prof_prozent;
            }
            if (marktplatzPreisBerechnung.VkAktVerwenden)
            {
                return preismodulArtikel.mpap_vk_akt;
            }
            return 0;
        }

        /// <summary>
        /// Builds the same filter shape as in MpaPreisaktualisierer: the action key plus a
        /// comma-separated IN list of position keys.
        /// </summary>
        private IList<Filterkriterium> _ErstelleFilterFuerPositionen(int keyMpak, 
            IEnumerable<MpaPreismodulArtikel> positionen)
        {
            return new List<Filterkriterium>()
            {
                Filterkriterium.FilterkriteriumFuer<Mpap>(Filtertyp.Equal, Operator.Gleich, m => m.mpap_key_mpak, keyMpak),
                Filterkriterium.FilterkriteriumFuer<Mpap>(Filtertyp.Equal, Operator.SelectIn, m => m.mpap_key_mpap, _ErstelleKeyListe(positionen))
            };
        }

        private string _ErstelleKeyListe(IEnumerable<MpaPreismodulArtikel> positionen)
        {
            // Joins the keys with commas and no spaces; for example, keys 3 and 7 give "3,7".
            return string.Join(",", positionen.Select(x => x.mpap_key_mpap.ToString()));
        }

        public FehlerObjekt AktualisiereMpapBeruecksichtigeZusaetzlicheFilterkriterien(ServerParameter serverParameter,
            Mpak aktion)
        {
            return Mapper.AktualisiereMpapBeruecksichtigeZusaetzlicheFilterkriterien(serverParameter, aktion);
        }

        public IList<Mpap> HoleEinePositionMitVkNeuUngleichVkMp(ServerParameter serverParameter, Mpak aktion)
        {
            return Mapper.HoleEinePositionMitVkNeuUngleichVkMp(serverParameter, aktion);
        }

        public bool AktionPositionenExistanzCheck(ServerParameter serverParameter, Mpak aktion)
        {
            return Mapper.AktionPositionenExistanzCheck(serverParameter, aktion);
        }
    }

}
