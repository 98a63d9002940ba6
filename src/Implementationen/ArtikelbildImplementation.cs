/*
 * Serves article images as byte arrays from an image folder that is resolved through the path
 * organizer on first use and then cached on the instance. A single image is read whole through the
 * image helper. A list request checks each name, scales existing files down, converts them to
 * bytes and collects only non-empty results. Exceptions are logged with the caller's user id, and
 * the caller then gets null or whatever images were collected so far.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Linq;
using ElvoNex;
using ElvoNex.Datenzugriff;
using ElvoNex.Logging;
using ElvoNex.Tools;
using GlobaleDefinitionen;

namespace Implementationen
{
    [ServiceBehavior(IncludeExceptionDetailInFaults = true)]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class ArtikelbildImplementation : ImplementationenBasis<Artikelbild, IArtikelbildMapper>, IArtikelbildService
    {
        private readonly IImageHelper _ImageHelper;
        private readonly IBildpfadOrganisator _BildpfadOrganisator;
        private readonly IBildSkalierer _BildSkalierer;
        private readonly IDateiBasisOperationen _BasisOperationen;

        /// <summary>
        /// Resolved only while empty; after the first non-empty result every later call on this
        /// instance reuses it, whatever parameter it passes.
        /// </summary>
        private string _BildPfad;
        /// <summary>
        /// Replaced with a fresh list on each list request and returned directly, so it holds only
        /// that request's images.
        /// </summary>
        private IList<ArtikellistenZeileBild> _Bilder;
        /// <summary>
        /// Internal so the conversion from a scaled image to bytes can be swapped without touching
        /// the file or scaling helpers.
        /// </summary>
        internal Func<Image, byte[]> _ByteArrayFromImage = (i => _ImageToByteArray(i));

        public ArtikelbildImplementation() : base(new ArtikelbildMapper())
        {
            _BasisOperationen = new DateiBasisOperationen();
            _BildSkalierer = new BildSkalierer();
            _ImageHelper = new ImageHelper();
            _BildpfadOrganisator = new BildpfadOrganisator();
        }

        /// <summary>
        /// Takes all four helpers from outside, for example as substitutes, while the mapper is
        /// still always created here.
        /// </summary>
        public ArtikelbildImplementation(IImageHelper imageHelper, IBildpfadOrganisator bildpfadOrganisator, IBildSkalierer bildSkalierer, IDateiBasisOperationen basisOperationen)
            : base(new ArtikelbildMapper())
        {
            _ImageHelper = imageHelper;
            _BildpfadOrganisator = bildpfadOrganisator;
            _BildSkalierer = bildSkalierer;
            _BasisOperationen = basisOperationen;
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public byte[] LadeDasArtikelBild(ServerParameter parameter, string bildname)
        {
            // Called outside the try, so an error while resolving the path reaches the caller
            // instead of being logged.
            _ErmittleBildPfad(parameter);
            try
            {
                var image = _ImageHelper.ReadImageFile(_BildPfad, bildname);

                return image;
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, parameter.UserId, "IPOS");
            }
            return null;
        }

        private void _ErmittleBildPfad(ServerParameter parameter)
        {
            if (string.IsNullOrEmpty(_BildPfad))
            {
                _BildPfad = _BildpfadOrganisator.ErmittleBildpfad(parameter);
            }
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public IList<ArtikellistenZeileBild> LadeArtikellistenZeileBilder(ServerParameter parameter,
            IList<string> bildNamen)
        {
            // Reset before loading so that, if an exception is logged, the images added before it
            // are still returned.
            _InitialisiereBilder();

            try
            {
                _LadeDieArtikelBilder(parameter, bildNamen);
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, parameter.UserId, "IPOS");
            }

            return _Bilder;
        }

        private void _InitialisiereBilder()
        {
            _Bilder = new List<ArtikellistenZeileBild>();
        }

        private void _LadeDieArtikelBilder(ServerParameter parameter, IEnumerable<string> bildNamen)
        {
            _ErmittleBildPfad(parameter);
            foreach (var name in bildNamen)
            {
                // Blank names and files that fail to load are skipped, so the result can be
                // shorter than the input; callers must match results by Name, not by position.
                if (string.IsNullOrWhiteSpace(name))
                    continue;

                var bildArray = _LadeKleinesArtikelBild(parameter, name);

                if (bildArray == null || bildArray.Length <= 0)
                    continue;

                _Bilder.Add(new ArtikellistenZeileBild { Name = name, Bild = bildArray });
            }
        }

        private byte[] _LadeKleinesArtikelBild(ServerParameter parameter, string bildname)
        {
            try
            {
                // With no resolved folder every name yields null and the list comes back empty.
                if (string.IsNullOrEmpty(_BildPfad))
                {
                    return null;
                }
                var bildPfad = _BasisOperationen.FuegeZusammen(_BildPfad, bildname);

                // Missing files are skipped quietly rather than logged as exceptions.
                if (!_BasisOperationen.ExistiertDieDatei(bildPfad))
                {
                    return null;
                }

                var image = _BildSkalierer.VerkleinereBild(bildPfad, 160, 100, 1048576);
                var array = _ByteArrayFromImage(image);

                return array;
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, parameter.UserId, "IPOS");
            }
            return null;
        }

        private static byte[] _ImageToByteArray(Image imageIn)
        {
            using (var ms = new MemoryStream())
            {
                // Writes in the format the image reports as RawFormat, so the bytes come out in
                // that encoding rather than a fixed one.
                imageIn.Save(ms, imageIn.RawFormat);
                return ms.ToArray();
            }
        }
    }
}
