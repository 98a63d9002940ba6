/*
 * Builds a transfer report: it fills the report header from the current user and client, merges
 * transfer positions into one row per article delivery-note number, and attaches article images.
 * HoleReportFuer loads the positions for the requested delivery notes through the
 * transfer-position service, while HoleReportFuerVedes uses positions supplied by the caller. Both
 * then run the same steps in the same order: header, grouping, images. Images come last because
 * they are set on the grouped rows. The public methods log an error and rethrow it, but an
 * image-loading error is only logged, and the report is returned without images.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using ElvoNex.Datenzugriff;
using ElvoNex.Datenzugriff.Extensions;
using ElvoNex.GlobaleDefinitionen.Basis.Backend;
using ElvoNex.GlobaleDefinitionen.Extensions;
using ElvoNex.GlobaleDefinitionen.Kasse.Backend.Exceptions;
using Implementationen;

namespace ElvoNex.Implementationen
{
    public class TrfsReportImplementation : ImplementationenBasis<global::GlobaleDefinitionen.TrfsPosition, ITrfsPositionMapper>, ITrfsReportService
    {
        private readonly global::GlobaleDefinitionen.ITrfsPositionService _TrfsPositionImplementation;
        private readonly global::GlobaleDefinitionen.IArtikelbildService _ArtikelbildImplementation;
        private readonly global::GlobaleDefinitionen.IMandService _MandImplementation;
        private readonly global::GlobaleDefinitionen.IBenuService _BenuImplementation;

        /// <summary>
        /// Wires up the concrete mapper and services; the second constructor accepts them as
        /// interfaces so they can be replaced.
        /// </summary>
        public TrfsReportImplementation()
            : this(new TrfsPositionMapper(), new TrfsPositionImplementation(), new ArtikelbildImplementation(), new MandImplementation(), new BenuImplementation())
        {
        }

        public TrfsReportImplementation(ITrfsPositionMapper mapper, global::GlobaleDefinitionen.ITrfsPositionService trfsPositionImplementation, global::GlobaleDefinitionen.IArtikelbildService artikelbildService, global::GlobaleDefinitionen.IMandService mandService, global::GlobaleDefinitionen.IBenuService benuService)
            : base(mapper)
        {
            _TrfsPositionImplementation = trfsPositionImplementation;
            _ArtikelbildImplementation = artikelbildService;
            _MandImplementation = mandService;
            _BenuImplementation = benuService;
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public global::GlobaleDefinitionen.TrfsReport HoleReportFuer(
            global::GlobaleDefinitionen.ServerParameter parameter, global::GlobaleDefinitionen.TrfsReportParameter reportParameter)
        {
            try
            {
                // A null parameter throws here, and the catch below then logs with an empty user
                // id before rethrowing.
                var result = new global::GlobaleDefinitionen.TrfsReport { Sprache = parameter.Sprache };
                _SetzeFirmaUndErsteller(parameter, result);
                var trfsPositionen = _TrfsPositionImplementation.HoleTransferPositionenFuer(parameter, reportParameter.Lieferscheine);
                // ToList makes the deferred GroupBy/Select run once. Otherwise every enumeration
                // would build new position objects, and the images set in _HoleBilderFuerListe
                // would be lost.
                result.Positionen = _GruppiereNachGroessen(trfsPositionen).ToList();
                return _HoleBilderFuerListe(parameter, result);
            }
            catch (Exception e)
            {
                LogSchreiber.SchreibeException(e, parameter == null ? string.Empty : parameter.UserId, "IPOS");
                throw;
            }
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public global::GlobaleDefinitionen.TrfsReport HoleReportFuerVedes(
            global::GlobaleDefinitionen.ServerParameter parameter, List<global::GlobaleDefinitionen.TrfsPosition> positionen)
        {
            try
            {
                var result = new global::GlobaleDefinitionen.TrfsReport { Sprache = parameter.Sprache };
                _SetzeFirmaUndErsteller(parameter, result);
                result.Positionen = _GruppiereNachGroessen(positionen).ToList();
                return _HoleBilderFuerListe(parameter, result);
            }
            catch (Exception e)
            {
                LogSchreiber.SchreibeException(e, parameter == null ? string.Empty : parameter.UserId, "IPOS");
                throw;
            }
        }

        private global::GlobaleDefinitionen.TrfsReport _HoleBilderFuerListe(global::GlobaleDefinitionen.ServerParameter serverparameter, global::GlobaleDefinitionen.TrfsReport report)
        {
            try
            {
                // A report with no positions list is returned unchanged, and the image service is
                // not called.
                if (report?.Positionen == null)
                    return report;
                // Each image name is requested only once, even if several rows share it; null or
                // empty names can appear in this list.
                List<string> liste = report.Positionen.Select(x => x.Bildname).Distinct().ToList();
                if (!liste.Any())
                    return report;
                var bildListe = _ArtikelbildImplementation.LadeArtikellistenZeileBilder(serverparameter, liste);
                // If no images come back, the positions are left as they are.
                if (!bildListe.Any())
                    return report;
                foreach (var trfsposition in report.Positionen)
                {
                    // Rows without an image name, or that already carry image bytes, are skipped.
                    // When several loaded images share a name, the first one is used.
                    if (!string.IsNullOrEmpty(trfsposition.Bildname) && trfsposition.BildByteArray == null)
                    {
                        var zeilenBild = bildListe.FirstOrDefault(x => x.Name == trfsposition.Bildname);
                        if (zeilenBild != null)
                            trfsposition.BildByteArray = zeilenBild.Bild;
                    }
                }
            }
            catch (Exception e)
            {
                // The exception is not rethrown, so the caller still gets the report, with any
                // images assigned before the failure.
                LogSchreiber.SchreibeException(e, serverparameter == null ? string.Empty : serverparameter.UserId, "IPOS");
            }

            return report;
        }

        private IEnumerable<global::GlobaleDefinitionen.TrfsPosition> _GruppiereNachGroessen(IEnumerable<global::GlobaleDefinitionen.TrfsPosition> ungruppierteListe)
        {
            // Groups by ArtikelLieferscheinnummer. Descriptive fields come from the group's first
            // position, and numeric and date fields are aggregated. Example: positions with sizes
            // 38 and 40, Menge 2 and 3, Offen 0 and 1 give one row with Menge 5, Offen 1,
            // Sortiment "38;40" and Empfangen null.
            var liste = ungruppierteListe.GroupBy(d => d.ArtikelLieferscheinnummer).Select(g => new global::GlobaleDefinitionen.TrfsPosition
            {
                ArtikelLieferscheinnummer = g.First().ArtikelLieferscheinnummer,
                PaketLieferscheinnummer = g.First().PaketLieferscheinnummer,
                Hersteller = g.First().Hersteller,
                Herstellerartikelnummer = g.First().Herstellerartikelnummer,
                Artikelnummer = g.First().Artikelnummer,
                Modell = g.First().Modell,
                AnFiliale = g.First().AnFiliale,
                VonFiliale = g.First().VonFiliale,
                Benutzer = g.First().Benutzer,
                StatusTransfer = g.Min(y => y.StatusTransfer),
                Bildname = g.First().Bildname,
                Empfangen = _ErmittleEmpfangen(g),
                Buchungsdatum = g.Max(m => m.Buchungsdatum),
                AnlageDatum = g.Min(m => m.AnlageDatum),
                Tage = g.Max(m => m.Tage),
                Menge = g.Sum(s => s.Menge),
                Offen = g.Sum(s => s.Offen),
                VonFiliFili = g.First().VonFiliFili,
                AnFiliFili = g.First().AnFiliFili,
                Sortiment = string.Join(";", g.Select(x => x.Groesse))
            });

            return liste;
        }

        /// <summary>
        /// Returns a received date only when the whole article group is closed.
        /// </summary>
        private DateTime? _ErmittleEmpfangen(IGrouping<string, global::GlobaleDefinitionen.TrfsPosition> trfsPositions)
        {
            // Every position must have Offen equal to 0. Max over the nullable dates ignores nulls
            // and returns null if none are set.
            if (trfsPositions.All(x => x.Offen == 0))
                return trfsPositions.Max(x => x.Empfangen);
            return null;
        }

        private void _SetzeFirmaUndErsteller(global::GlobaleDefinitionen.ServerParameter serverParameter, global::GlobaleDefinitionen.TrfsReport report)
        {
            // Finds the user whose benu_userid equals the Editor and takes the first match; if
            // there is none, Ersteller stays unset.
            global::GlobaleDefinitionen.Benu benu = _BenuImplementation.HoleAlleFuerFilter(serverParameter, _ErstelleFilterFuerEditor(serverParameter)).FirstOrDefault();
            if (benu != null)
            {
                report.Ersteller = benu.benu_login;
            }

            // Finds the client by mand_mandant and uses its short name as the company; if there is
            // no match, Firma stays unset.
            global::GlobaleDefinitionen.Mand mandant = _MandImplementation.HoleAlleFuerFilter(serverParameter, _ErstelleFilterFuerMandant(serverParameter)).FirstOrDefault();
            if (mandant != null)
            {
                report.Firma = mandant.mand_kurz;
            }
        }

        /// <summary>
        /// One AND criterion with equality on the client column; the value is the client from the
        /// server parameters.
        /// </summary>
        private static List<global::GlobaleDefinitionen.Filterkriterium> _ErstelleFilterFuerMandant(global::GlobaleDefinitionen.ServerParameter serverParameter)
        {
            var filter = new global::GlobaleDefinitionen.Filterkriterium
            {
                Filtertyp = global::GlobaleDefinitionen.Filtertyp.AndFilter,
                Operator = global::GlobaleDefinitionen.Operator.Gleich,
                Tabellenfeld = "mand_mandant",
                Wert = serverParameter.Mandant
            };
            return new List<global::GlobaleDefinitionen.Filterkriterium> { filter };
        }

        /// <summary>
        /// Same shape as the client filter, but it matches the user id column against the Editor
        /// value.
        /// </summary>
        private static List<global::GlobaleDefinitionen.Filterkriterium> _ErstelleFilterFuerEditor(global::GlobaleDefinitionen.ServerParameter serverParameter)
        {
            var filter = new global::GlobaleDefinitionen.Filterkriterium
            {
                Filtertyp = global::GlobaleDefinitionen.Filtertyp.AndFilter,
                Operator = global::GlobaleDefinitionen.Operator.Gleich,
                Tabellenfeld = "benu_userid",
                Wert = serverParameter.Editor
            };
            return new List<global::GlobaleDefinitionen.Filterkriterium> { filter };
        }
    }
}
