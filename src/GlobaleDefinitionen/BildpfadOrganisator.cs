/*
 * Resolves the root folder for article images from option 5001. It returns the folder only when it
 * exists and an empty string otherwise. InitialisiereImplementation hands the database access to
 * the option service that ErmittleBildpfad reads from.
 */
using ElvoNex.Datenzugriff;
using Implementationen;

namespace GlobaleDefinitionen
{
    /// <summary>Das Stammverzeichnis der Artikelbilder (Option 5001), wenn es das Verzeichnis gibt; sonst leer.</summary>
    public class BildpfadOrganisator : IBildpfadOrganisator
    {
        private const int _OptionsNummerBildpfad = 5001;
        private readonly IOptiService _OptiService;
        private readonly IVerzeichnisBasisOperationen _VerzeichnisBasisOperationen;

        /// <summary>
        /// Wires the concrete option and directory implementations; the second constructor accepts
        /// substitutes for both.
        /// </summary>
        public BildpfadOrganisator() : this(new OptiImplementation(), new VerzeichnisBasisOperationen())
        {
        }

        public BildpfadOrganisator(IOptiService optiService, IVerzeichnisBasisOperationen verzeichnisBasisOperationen)
        {
            _OptiService = optiService;
            _VerzeichnisBasisOperationen = verzeichnisBasisOperationen;
        }

        /// <summary>
        /// The cast throws an InvalidCastException if the supplied IOptiService does not also
        /// implement IImplementation&lt;Opti&gt;.
        /// </summary>
        public void InitialisiereImplementation(IDbZugriff dbZugriff)
        {
            ((IImplementation<Opti>)_OptiService).InitialisiereImplementation(dbZugriff);
        }

        public string ErmittleBildpfad(ServerParameter serverParameter)
        {
            var bildpfad = _OptiService.HoleStringWertMitDefault(serverParameter, _OptionsNummerBildpfad, string.Empty);
            // A configured path that does not exist here also gives string.Empty, so callers
            // cannot tell it apart from an unset option.
            return _VerzeichnisBasisOperationen.ExistiertDasVerzeichnis(bildpfad) ? bildpfad : string.Empty;
        }
    }
}
