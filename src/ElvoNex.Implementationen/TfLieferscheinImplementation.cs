/*
 * Looks up Lieferschein records with keyFili by article barcode, by Lieferschein barcode or by
 * storage place barcode through ITfLieferscheinMapper, then rewrites the Artikelnummer of each
 * result's Artikel with a format string from the option service. Barcodes reach the mapper after
 * EntferneSonderzeichen. Each of the three lookups catches any exception, logs it under the
 * caller's UserId with the tag "IPOS", and returns an empty or not-found result instead of
 * throwing. The format string is cached in an instance field shared by all three lookups.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using ElvoNex.Datenzugriff;
using ElvoNex.Datenzugriff.Artikelverwaltung;
using ElvoNex.GlobaleDefinitionen;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Extensions;
using Implementationen;

namespace ElvoNex.Implementationen
{
    [AspNetCompatibilityRequirements(
       RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(IncludeExceptionDetailInFaults = true)]
    public class TfLieferscheinImplementation : ImplementationenBasis<TfLieferschein, ITfLieferscheinMapper>, ITfLieferscheinService
    {
        private readonly IOptiService _OptiService;
        private readonly IEpArtikelAnfrageMapper _ArtikelMapper;
        /// <summary>
        /// Cached result of option 189; it stays empty until fetched, and an empty option value is
        /// fetched again on every call.
        /// </summary>
        private string _ArtikelFormatString;

        /// <summary>
        /// Default wiring: mapper from DatenMapperFabrik plus a new option service and article
        /// request mapper.
        /// </summary>
        public TfLieferscheinImplementation()
            : this(DatenMapperFabrik.Erzeuge<ITfLieferscheinMapper>(), new OptiImplementation(), new EpArtikelAnfrageMapper())
        {

        }

        public TfLieferscheinImplementation(ITfLieferscheinMapper mapper, IOptiService optiService, IEpArtikelAnfrageMapper artikelMapper) : base(mapper)
        {
            _OptiService = optiService;
            _ArtikelMapper = artikelMapper;
        }

        /// <summary>
        /// Variant taking a session factory for the base class; the option service and article
        /// mapper are created here instead of injected.
        /// </summary>
        public TfLieferscheinImplementation(ITfLieferscheinMapper mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
            _OptiService = new OptiImplementation();
            _ArtikelMapper = new EpArtikelAnfrageMapper();
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public HoleLieferscheinUeberArtikelResult HoleLieferscheinUeberArtikel(ServerParameter serverParameter, string barcode, int keyFili)
        {
            try
            {
                // The article lookup gets the raw barcode, while the Lieferschein lookup below
                // gets it with special characters removed.
                var epArtikel = _ArtikelMapper.HoleArtikelFuerBarcode(serverParameter, barcode);
                // More than one matching article is reported as ambiguous along with the matches;
                // zero or one match continues to the Lieferschein lookup.
                if (epArtikel.Count > 1)
                {
                    return HoleLieferscheinUeberArtikelResult.Ambigous(epArtikel);
                }

                var artikelFormatString = _ErmittleArtikelFormatString(serverParameter);
                var lieferscheine = Mapper.HoleLieferscheinUeberArtikel(serverParameter, barcode.EntferneSonderzeichen(), keyFili);
                if (lieferscheine.Count == 0)
                {
                    return HoleLieferscheinUeberArtikelResult.NotFound();
                }

                // Entries without an Artikel are left unformatted.
                foreach (var lieferschein in lieferscheine.Where(lieferschein => lieferschein.Artikel != null))
                {
                    _ErweitereArtikel(lieferschein, artikelFormatString);
                }

                return HoleLieferscheinUeberArtikelResult.Ok(lieferscheine);
            }
            catch (Exception ex)
            {
                // A null or empty UserId is logged as string.Empty; the method then falls through
                // to NotFound.
                LogSchreiber.SchreibeException(ex, !string.IsNullOrEmpty(serverParameter.UserId) ? serverParameter.UserId : string.Empty, "IPOS");
            }

            return HoleLieferscheinUeberArtikelResult.NotFound();
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public TfLieferschein HoleLieferscheinFuer(ServerParameter serverParameter, string lieferscheinbarcode, int keyFili)
        {
            try
            {
                var artikelFormatString = _ErmittleArtikelFormatString(serverParameter);

                var lieferschein = Mapper.HoleLieferscheinFuer(serverParameter, lieferscheinbarcode.EntferneSonderzeichen(), keyFili);
                _ErweitereArtikel(lieferschein, artikelFormatString);
                return lieferschein;
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, !string.IsNullOrEmpty(serverParameter.UserId) ? serverParameter.UserId : string.Empty, "IPOS");
            }

            // Failure yields a fresh TfLieferschein rather than null; a null from the mapper is
            // passed through unchanged.
            return new TfLieferschein();
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public ObservableCollection<TfLieferschein> HoleLieferscheineUeberLagerplatz(ServerParameter serverParameter, string lagerplatzBarcode, int keyFili)
        {
            string artikelFormatString;
            try
            {
                artikelFormatString = _ErmittleArtikelFormatString(serverParameter);

                var lieferscheine = Mapper.HoleLieferscheineUeberLagerplatz(serverParameter, lagerplatzBarcode.EntferneSonderzeichen(), keyFili);
                foreach (var lieferschein in lieferscheine)
                {
                    _ErweitereArtikel(lieferschein, artikelFormatString);
                }

                return lieferscheine;
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, !string.IsNullOrEmpty(serverParameter.UserId) ? serverParameter.UserId : string.Empty, "IPOS");
            }

            // Failure yields an empty collection.
            return new ObservableCollection<TfLieferschein>();
        }

        /// <summary>
        /// Overwrites Artikelnummer in place on the mapper's object; a null Lieferschein or Artikel
        /// is skipped.
        /// </summary>
        private void _ErweitereArtikel(TfLieferschein lieferschein, string artikelFormatString)
        {
            if (lieferschein != null && lieferschein.Artikel != null)
            {
                lieferschein.Artikel.Artikelnummer = lieferschein.Artikel.Artikelnummer.FormatiereAus(artikelFormatString);
            }
        }

        /// <summary>
        /// Lazy fetch of option 189 with an empty default; a non-empty value is kept for the
        /// lifetime of this instance.
        /// </summary>
        private string _ErmittleArtikelFormatString(ServerParameter serverParameter)
        {
            if (string.IsNullOrEmpty(_ArtikelFormatString))
            {
                _ArtikelFormatString = _OptiService.HoleStringWertMitDefault(serverParameter, 189, string.Empty);
            }

            return _ArtikelFormatString;
        }
    }
}
