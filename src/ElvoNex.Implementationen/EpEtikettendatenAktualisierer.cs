/*
 * Pushes label data to Epap access points through IEpArtikelAktualisierer, either for a whole
 * branch, for one article across its branches, or for a barcode on a given set of access points.
 * Each public entry puts a fresh FehlerObjekt into the shared _Fehler field. It then runs a chain
 * of private steps that check input, fetch access points and label data, and stop early on gaps,
 * adding messages to _Fehler along the way. The update sends matching label data to each access
 * point and merges the returned errors into _Fehler. Exceptions are logged and turned into a
 * returned error object instead of being rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex.GlobaleDefinitionen;
using ElvoNex.Implementationen.Artikelverwaltung.ElektronischePreise;
using ElvoNex.Tools;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen
{
    public class EpEtikettendatenAktualisierer : IEpEtikettendatenAktualisierer
    {
        private readonly IEpapErmittler _EpapErmittler;
        private readonly IEpEtikettendatenService _EpEtikettendatenService;
        private readonly IEpArtikelAktualisierer _EpArtikelAktualisierer;
        /// <summary>
        /// Collects messages for the running call. The private helpers write into it, so they
        /// depend on a public entry having created it first.
        /// </summary>
        private FehlerObjekt _Fehler;

        /// <summary>
        /// Wires up the concrete access point finder, label data service and article updater.
        /// </summary>
        public EpEtikettendatenAktualisierer()
            : this(new EpapErmittler(), new EpEtikettendatenImplementation(), new EpArtikelAktualisierer())
        {
        }

        public EpEtikettendatenAktualisierer(IEpapErmittler epapErmittler, IEpEtikettendatenService epEtikettendatenService, IEpArtikelAktualisierer epArtikelAktualisierer)
        {
            _EpapErmittler = epapErmittler;
            _EpEtikettendatenService = epEtikettendatenService;
            _EpArtikelAktualisierer = epArtikelAktualisierer;
        }


        /// <summary>
        /// Returns the collected message object itself, so the caller sees every validation and
        /// access point error for the branch.
        /// </summary>
        public FehlerObjekt AktualisiereFuer(ServerParameter parameter, int keyFili)
        {
            _Fehler = new FehlerObjekt();
            try
            {
                _AktualisiereFuer(parameter, keyFili);
                if (_Fehler != null && _Fehler.HatFehler())
                {
                    LogSchreiber.SchreibeLogEintrag(LogLevel.Error, _Fehler.ToString(), parameter == null ? string.Empty : parameter.UserId, "EpEtikettendatenAktualisierer:AktualisiereFuer", null);
                }
                return _Fehler;
            }
            catch (Exception ex)
            {
                // On an exception, the messages gathered so far stay in _Fehler and a generic
                // branch message is appended. The exception is logged, not rethrown.
                _Fehler.Add(string.Format("Fehler beim Aktualisieren der Etiketten für Filiale (KeyFili: {0})", keyFili));
                LogSchreiber.SchreibeException(ex, parameter == null ? string.Empty : parameter.UserId, "EpEtikettendatenAktualisierer: AktualisiereFuer");
                return _Fehler;
            }
        }

        private void _AktualisiereFuer(ServerParameter parameter, int keyFili)
        {
            // The steps run in order, and each check can end the update early: first the branch
            // key, then the access points, then the label data.
            if (!_PruefeFiliale(keyFili))
            {
                return;
            }

            //Ermittle EPAP-Zugangsdaten für Filiale
            var epapFuerEineFiliale = _ErmittleEpapFuer(parameter, keyFili);

            // A branch without access points ends quietly without adding a message, unlike the
            // missing-label-data case below.
            if (!_PruefeZugangsdaten(epapFuerEineFiliale))
            {
                return;
            }

            //Ermittle Etikettendaten für Filiale
            var etikettendaten = _HoleEtikettendatenFuer(parameter, keyFili);

            if (!_PruefeEtikettendatenFuerFiliale(etikettendaten, keyFili))
            {
                return;
            }

            //Aktualisiere EPAP
            _AktualisiereAccessPoints(parameter, epapFuerEineFiliale, etikettendaten);
        }

        private bool _PruefeZugangsdaten(IEnumerable<Epap> epapFuerEineFiliale)
        {
            return epapFuerEineFiliale != null && epapFuerEineFiliale.Any();
        }

        private bool _PruefeEtikettendatenFuerFiliale(IEnumerable<EpEtikettendaten> etikettendaten, int keyFili)
        {
            if (etikettendaten == null || !etikettendaten.Any())
            {
                _Fehler.Add(string.Format("Keinen Etikettendaten für die Filiale (KeyFili: {0}) gefunden.", keyFili));
                return false;
            }
            return true;
        }

        private bool _PruefeFiliale(int keyFili)
        {
            // Zero and negative keys both count as not passed.
            if (keyFili <= 0)
            {
                _Fehler.Add(string.Format("Filiale (KeyFili: {0}) wurde nicht übergeben.", keyFili));
                return false;
            }
            return true;
        }

        private IList<Epap> _ErmittleEpapFuer(ServerParameter parameter, int keyFili)
        {
            return _EpapErmittler.HoleFuer(parameter, keyFili);
        }

        private IList<EpEtikettendaten> _HoleEtikettendatenFuer(ServerParameter parameter, int keyFili)
        {
            return _EpEtikettendatenService.HoleEtikettendatenFuer(parameter, keyFili);
        }

        /// <summary>
        /// Each access point receives the complete label list given here. Errors returned per
        /// access point are appended, and the loop goes on with the next point.
        /// </summary>
        private void _AktualisiereAccessPoints(ServerParameter parameter, IEnumerable<Epap> epAccessPoints, IList<EpEtikettendaten> etikettendaten)
        {
            foreach (var epap in epAccessPoints)
            {
                _Fehler.AddRange(_EpArtikelAktualisierer.Aktualisiere(parameter, etikettendaten, epap));
            }
        }

        public FehlerObjekt AktualisiereFuerArtikel(ServerParameter parameter, int keyAgru)
        {
            _Fehler = new FehlerObjekt();
            try
            {
                _AktualisiereFuerArtikel(parameter, keyAgru);
                if (_Fehler != null && _Fehler.HatFehler())
                {
                    LogSchreiber.SchreibeLogEintrag(LogLevel.Error, _Fehler.ToString(), parameter == null ? string.Empty : parameter.UserId, "EpEtikettendatenAktualisierer:AktualisiereFuerArtikel", null);
                }
                // The detailed messages reach only the log. The caller gets either an empty
                // FehlerObjekt or one carrying only FehlerNummer.ReplikationEpFehlgeschlagen.
                return _Fehler != null && _Fehler.HatFehler() ? new FehlerObjekt(FehlerNummer.ReplikationEpFehlgeschlagen) : new FehlerObjekt();
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, parameter == null ? string.Empty : parameter.UserId, "EpEtikettendatenAktualisierer: AktualisiereFuerArtikel");
                // An exception produces the same error number result as collected errors, so
                // callers cannot tell the two apart.
                return new FehlerObjekt(FehlerNummer.ReplikationEpFehlgeschlagen);
            }
        }

        private void _AktualisiereFuerArtikel(ServerParameter parameter, int keyAgru)
        {
            if (!_PruefeArtikel(keyAgru))
            {
                return;
            }

            //Ermittle Etikettendaten für Artikel
            var etikettendatenFuerArtikel = _HoleEtikettendatenFuerArtikel(parameter, keyAgru);

            // Missing label data for the article ends the call without adding a message, so the
            // call reports success.
            if (!_PruefeEtikettendaten(etikettendatenFuerArtikel))
            {
                return;
            }

            _AktualisiereEtikettendatenFuerArtikel(parameter, etikettendatenFuerArtikel);
        }

        private bool _PruefeArtikel(int keyAgru)
        {
            if (keyAgru <= 0)
            {
                _Fehler.Add(string.Format("Artikel (KeyAgru: {0}) wurde nicht übergeben.", keyAgru));
                return false;
            }
            return true;
        }

        private IList<EpEtikettendaten> _HoleEtikettendatenFuerArtikel(ServerParameter parameter, int keyAgru)
        {
            return _EpEtikettendatenService.HoleEtikettendatenFuerArtikel(parameter, keyAgru);
        }

        private bool _PruefeEtikettendaten(IEnumerable<EpEtikettendaten> etikettendaten)
        {
            return etikettendaten != null && etikettendaten.Any();
        }

        private void _AktualisiereEtikettendatenFuerArtikel(ServerParameter parameter, IList<EpEtikettendaten> etikettendatenFuerArtikel)
        {
            // Label data may span several branches, and grouping by KeyFili gives one access point
            // lookup per branch. Example: records with KeyFili 3, 3 and 7 form two groups, and
            // both records of branch 3 go to every access point of branch 3.
            foreach (var filiale in etikettendatenFuerArtikel.GroupBy(e => e.KeyFili))
            {
                //Ermittle EPAP-Zugangsdaten für Filiale
                var epapFuerEineFiliale = _ErmittleEpapFuer(parameter, filiale.Key);

                // Branches without access points are skipped silently, and the loop continues with
                // the next branch.
                if (epapFuerEineFiliale == null || !epapFuerEineFiliale.Any())
                {
                    continue;
                }

                // Filtering the full list again by branch picks the same records as the current
                // group, materialised as the IList the update needs.
                var etikettendaten = etikettendatenFuerArtikel.Where(e => e.KeyFili == filiale.Key).ToList();
                //Aktualisiere EPAP
                _AktualisiereAccessPoints(parameter, epapFuerEineFiliale, etikettendaten);
            }
        }

        public FehlerObjekt AktualisiereFuerEan(ServerParameter parameter, string ean, IList<Epap> epAccessPoints)
        {
            _Fehler = new FehlerObjekt();
            try
            {
                _AktualisiereFuerEan(parameter, ean, epAccessPoints);
                if (_Fehler != null && _Fehler.HatFehler())
                {
                    LogSchreiber.SchreibeLogEintrag(LogLevel.Error, _Fehler.ToString(), parameter == null ? string.Empty : parameter.UserId, "EpEtikettendatenAktualisierer:AktualisiereFuerEan", null);
                }
                // Returns the collected message object itself, as AktualisiereFuer does.
                return _Fehler;
            }
            catch (Exception ex)
            {
                _Fehler.Add(string.Format("Fehler beim Aktualisieren der Etikettendaten für Barcode {0} und AccessPoints.", ean));
                LogSchreiber.SchreibeException(ex, parameter == null ? string.Empty : parameter.UserId, "EpEtikettendatenAktualisierer: AktualisiereFuerEan");
                return _Fehler;
            }
        }

        private void _AktualisiereFuerEan(ServerParameter parameter, string ean, IList<Epap> epAccessPoints)
        {
            // Only the first failing check is recorded: an empty barcode is reported before an
            // empty access point list.
            if (!_PruefeParameterFuerAktualisiereFuerEan(ean, epAccessPoints))
            {
                return;
            }

            //Je AP-Filiale ein Aufruf
            var filialen = epAccessPoints.Select(e => e.epap_key_fili).Distinct();
            // Each distinct branch among the given access points gets one label data lookup.
            // Example: points A and B in branch 2 and C in branch 5 cause two lookups, and branch
            // 2's data go only to A and B.
            foreach (var filiale in filialen)
            {
                var etikettendaten = _HoleEtikettendatenFuerEanUndFiliale(parameter, ean, filiale);
                // A branch without label data for this barcode adds a message, and the remaining
                // branches are still processed.
                if (!_PruefeEtikettendatenFuerAktualisiereFuerEan(etikettendaten, ean, filiale))
                {
                    continue;
                }
                //je AP
                var aps = epAccessPoints.Where(e => e.epap_key_fili == filiale).ToList();
                _AktualisiereAccessPoints(parameter, aps, etikettendaten);
            }
        }

        private bool _PruefeEtikettendatenFuerAktualisiereFuerEan(IEnumerable<EpEtikettendaten> etikettendaten, string barcode, int keyFili)
        {
            if (etikettendaten == null || !etikettendaten.Any())
            {
                _Fehler.Add(string.Format("Keinen Etikettendaten für die Barcode {0} und Filiale (KeyFili: {1}) gefunden.", barcode, keyFili));
                return false;
            }
            return true;
        }

        private bool _PruefeParameterFuerAktualisiereFuerEan(string barcode, IList<Epap> epAccessPoints)
        {
            // Both null and empty strings count as a missing barcode.
            if (string.IsNullOrEmpty(barcode))
            {
                _Fehler.Add("Barcode wurde nicht übergeben.");
                return false;
            }
            if (epAccessPoints == null || !epAccessPoints.Any())
            {
                _Fehler.Add("Zugangsdaten wurde nicht übergeben.");
                return false;
            }
            return true;
        }

        private IList<EpEtikettendaten> _HoleEtikettendatenFuerEanUndFiliale(ServerParameter parameter, string artikelbarcode, int keyFili)
        {
            return _EpEtikettendatenService.HoleEtikettendatenFuerEanUndFiliale(parameter, artikelbarcode, keyFili);
        }
    }
}
