/*
 * Answers article lookups for price display clients as a WCF service whose operations allow
 * impersonation. Each operation passes the incoming barcode through EntferneSonderzeichen and asks
 * the mapper for matching EpArtikel records. Usable hits are then enriched by _ErweitereArtikel,
 * which formats the article number with a format string from the option service and loads the
 * article image from the image service. Enrichment changes each record in place, so the objects
 * returned are the mapper's own instances. Any exception is logged with the caller's user id, when
 * parameters exist, and then rethrown to the client.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using ElvoNex.Datenzugriff;
using ElvoNex.Datenzugriff.Artikelverwaltung;
using ElvoNex.GlobaleDefinitionen;
using ElvoNex.Logging;
using ElvoNex.Tools;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Extensions;
using Implementationen;

namespace ElvoNex.Implementationen
{
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(IncludeExceptionDetailInFaults = true)]
    public class EpArtikelAnfrageImplementation :
        ImplementationenBasis<EpArtikel, IEpArtikelAnfrageMapper>, IEpArtikelAnfrageService
    {
        /// <summary>
        /// Loads article images by name during enrichment. Every constructor sets it.
        /// </summary>
        private readonly IArtikelbildService _ArtikelBildService;
        /// <summary>
        /// Supplies the article number format string that _ErmittleArtikelFormatString reads.
        /// </summary>
        private readonly IOptiService _OptiService;

        /// <summary>
        /// Default constructor for hosting: the mapper comes from DatenMapperFabrik, and both
        /// helper services are concrete implementations.
        /// </summary>
        public EpArtikelAnfrageImplementation() 
            : this(DatenMapperFabrik.Erzeuge<IEpArtikelAnfrageMapper>(), new ArtikelbildImplementation(), new OptiImplementation())
        {

        }

        /// <summary>
        /// Lets callers inject the mapper and both helper services, for example in tests.
        /// </summary>
        public EpArtikelAnfrageImplementation(IEpArtikelAnfrageMapper mapper, IArtikelbildService artikelBildService, IOptiService optiService)
            :base(mapper)
        {
            _ArtikelBildService = artikelBildService;
            _OptiService = optiService;
        }

        /// <summary>
        /// Passes a session factory to the base class but still creates the concrete image and
        /// option services itself, so only the mapper and the session can be replaced here.
        /// </summary>
        public EpArtikelAnfrageImplementation(IEpArtikelAnfrageMapper mapper, IDbSessionFactory sessionFactory)
            : base(mapper, sessionFactory)
        {
            _ArtikelBildService = new ArtikelbildImplementation();
            _OptiService = new OptiImplementation();
        }

        #region IPOS ruft die folgenden Methoden auf (Elektronische Preise)
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public ObservableCollection<EpArtikel> HoleArtikelFuerLagerplatz(ServerParameter serverParameter, string lagerplatzBarcode)
        {
            try
            {
                // The mapper receives the cleaned storage place barcode and may return several
                // articles for one place.
                ObservableCollection<EpArtikel> epArtikel = Mapper.HoleArtikelFuerLagerplatz(serverParameter, lagerplatzBarcode.EntferneSonderzeichen());
                // Only records with KeyAgru above zero are formatted and given an image; the
                // others stay in the collection untouched. Because enrichment edits each item in
                // place, the returned collection already holds the enriched objects.
                foreach (EpArtikel epArtikelItem in epArtikel.Where(x => x.KeyAgru > 0))
                {
                    _ErweitereArtikel(serverParameter, epArtikelItem);
                }
                return epArtikel;
            }
            catch (Exception ex)
            {
                // The user id is read only when parameters were passed, so logging does not fail
                // on a null ServerParameter before the rethrow.
                Logger.SchreibeException(ex, serverParameter == null ? string.Empty : serverParameter.UserId, "");
                throw;
            }
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public EpArtikel HoleArtikelFuer(ServerParameter serverParameter, string barcode)
        {
            try
            {
                // The same message is written before and after the mapper call, so two identical
                // entries bracket the lookup.
                LogSchreiber.SchreibeLogEintrag(LogLevel.Information, "HoleArtikelFuer: " + barcode.EntferneSonderzeichen(), "EpArtikelAnfrageImpl", "IPOS", null);
                var epArtikel = Mapper.HoleArtikelFuer(serverParameter, barcode.EntferneSonderzeichen());
                LogSchreiber.SchreibeLogEintrag(LogLevel.Information, "HoleArtikelFuer: " + barcode.EntferneSonderzeichen(), "EpArtikelAnfrageImpl", "IPOS", null);

                // A null result also counts as invalid; see _IstDerArtikelGueltig.
                var istGueltig = _IstDerArtikelGueltig(epArtikel);
                if (istGueltig)
                {
                    LogSchreiber.SchreibeLogEintrag(LogLevel.Information, "Artikel ist gültig", "EpArtikelAnfrageImpl", "IPOS", null);
                }
                else
                {
                    LogSchreiber.SchreibeLogEintrag(LogLevel.Information, "Artikel ist nicht gültig", "EpArtikelAnfrageImpl", "IPOS", null);
                }
                // A missing or invalid article yields a new empty EpArtikel rather than null, so
                // the client always receives an object. Only valid articles are enriched.
                return !istGueltig ? new EpArtikel() : _ErweitereArtikel(serverParameter, epArtikel);
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, serverParameter == null ? string.Empty : serverParameter.UserId, "IPOS");
                throw;
            }
        }
        #endregion

        #region IEP ruft die folgenden Methoden auf (Elektronische Preise-Display)
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public List<EpArtikel> HoleArtikelFuerBarcode(ServerParameter serverParameter, string barcode)
        {
            try
            {
                LogSchreiber.SchreibeLogEintrag(LogLevel.Information, "HoleArtikelFuer: " + barcode.EntferneSonderzeichen(), "EpArtikelAnfrageImpl", "IPOS", null);
                var epArtikel = Mapper.HoleArtikelFuerBarcode(serverParameter, barcode.EntferneSonderzeichen());

                // A single hit is the only case that gets enriched, and it is wrapped in a new
                // list.
                if (epArtikel.Count == 1)
                {
                    LogSchreiber.SchreibeLogEintrag(LogLevel.Information, "Artikel ist gültig", "EpArtikelAnfrageImpl", "IPOS", null);
                    //entweder wir haben einen Artikel gefunden oder keinen, in jedem Fall ist gleich Schluss.
                    return new List<EpArtikel> { _ErweitereArtikel(serverParameter, epArtikel.Single()) };
                }
                // Zero or several hits are returned exactly as the mapper delivered them, without
                // formatting or image. Example: two records for one barcode log the ambiguity
                // message and both go back unenriched; with no hit, the empty result is returned.
                LogSchreiber.SchreibeLogEintrag(LogLevel.Information, epArtikel.Count > 1 ? "Artikelbarcode ist nicht eindeutig" : "Artikel ist nicht gültig", "EpArtikelAnfrageImpl", "IPOS", null);

                return epArtikel;
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, serverParameter == null ? string.Empty : serverParameter.UserId, "IPOS");
                throw;
            }
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public List<EpArtikel> HoleArtikelFuerBarcodeFuerPreisdatum(ServerParameter serverParameter, string barcode,
            DateTime preisdatum, int keyFili)
        {
            try
            {
                LogSchreiber.SchreibeLogEintrag(LogLevel.Information, "HoleArtikelFuer: " + barcode.EntferneSonderzeichen(), "EpArtikelAnfrageImpl", "IPOS", null);
                // Same flow as HoleArtikelFuerBarcode, but the mapper overload also filters by
                // price date and branch key.
                var epArtikel = Mapper.HoleArtikelFuerBarcode(serverParameter, barcode.EntferneSonderzeichen(), preisdatum, keyFili);

                if (epArtikel.Count == 1)
                {
                    LogSchreiber.SchreibeLogEintrag(LogLevel.Information, "Artikel ist gültig", "EpArtikelAnfrageImpl", "IPOS", null);
                    //entweder wir haben einen Artikel gefunden oder keinen, in jedem Fall ist gleich Schluss.
                    return new List<EpArtikel> { _ErweitereArtikel(serverParameter, epArtikel.Single()) };
                }
                LogSchreiber.SchreibeLogEintrag(LogLevel.Information, epArtikel.Count > 1 ? "Artikelbarcode ist nicht eindeutig" : "Artikel ist nicht gültig", "EpArtikelAnfrageImpl", "IPOS", null);
                return epArtikel;
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, serverParameter == null ? string.Empty : serverParameter.UserId, "IPOS");
                throw;
            }
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public EpArtikel HoleArtikelFuerEtikettenbarcode(ServerParameter serverParameter, string etikettenBarcode)
        {
            try
            {
                var epArtikel = Mapper.HoleArtikelFuerEtikettenbarcode(serverParameter, etikettenBarcode.EntferneSonderzeichen());

                // Label barcodes use the same validity rule and empty-object fallback as
                // HoleArtikelFuer.
                var istGueltig = _IstDerArtikelGueltig(epArtikel);
                if (istGueltig)
                {
                    LogSchreiber.SchreibeLogEintrag(LogLevel.Information, "Artikel ist gültig", "EpArtikelAnfrageImpl", "IPOS", null);
                }
                else
                {
                    LogSchreiber.SchreibeLogEintrag(LogLevel.Information, "Artikel ist nicht gültig", "EpArtikelAnfrageImpl", "IPOS", null);
                }

                return !istGueltig ? new EpArtikel() : _ErweitereArtikel(serverParameter, epArtikel);
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, serverParameter == null ? string.Empty : serverParameter.UserId, "IPOS");
                throw;
            }
        }
        #endregion

        /// <summary>
        /// Null-safe wrapper, so callers can pass the mapper result directly; IstGueltig decides
        /// only for non-null records.
        /// </summary>
        private bool _IstDerArtikelGueltig(EpArtikel epArtikel)
        {
            return epArtikel != null && epArtikel.IstGueltig();
        }

        /// <summary>
        /// Runs formatting first, then image loading. Both steps mutate and return the same
        /// instance, so the caller's object is changed as well.
        /// </summary>
        private EpArtikel _ErweitereArtikel(ServerParameter serverParameter, EpArtikel epArtikel)
        {
            LogSchreiber.SchreibeLogEintrag(LogLevel.Information, "_ErweitereArtikel()", "EpArtikelAnfrageImpl", "IPOS", null);
            epArtikel = _FormattiereArtikelnummer(serverParameter, epArtikel);
            return _FuegeBildHinzu(serverParameter, epArtikel);
        }

        private EpArtikel _FormattiereArtikelnummer(ServerParameter serverParameter, EpArtikel epArtikel)
        {
            // The format string is fetched anew for each article, so a storage place with many
            // articles queries the option service once per enriched item.
            var formatString = _ErmittleArtikelFormatString(serverParameter);
            LogSchreiber.SchreibeLogEintrag(LogLevel.Information, "Artikelformatstring: " + formatString, "EpArtikelAnfrageImpl", "IPOS", null);

            // Overwrites the article number on the record itself with the formatted value.
            epArtikel.Artikelnummer = epArtikel.Artikelnummer.FormatiereAus(formatString);
            LogSchreiber.SchreibeLogEintrag(LogLevel.Information, "Artikelnummer: " + epArtikel.Artikelnummer, "EpArtikelAnfrageImpl", "IPOS", null);
            return epArtikel;
        }

        private EpArtikel _FuegeBildHinzu(ServerParameter serverParameter, EpArtikel epArtikel)
        {
            // The image service resolves the record's Bildname, and its result replaces Bild
            // without further checks.
            epArtikel.Bild = _ArtikelBildService.LadeDasArtikelBild(serverParameter, epArtikel.Bildname);
            LogSchreiber.SchreibeLogEintrag(LogLevel.Information, "Bild wurde hinzugefügt: " + epArtikel.Bildname, "EpArtikelAnfrageImpl", "IPOS", null);

            return epArtikel;
        }

        private string _ErmittleArtikelFormatString(ServerParameter serverParameter)
        {
            // Falls back to an empty string when the option service holds no value for this key.
            return _OptiService.HoleStringWertMitDefault(serverParameter, 189, string.Empty);
        }
    }
}
