namespace Implementationen
{
    using System.Collections.Generic;
    using System.ServiceModel;
    using global::ElvoNex.Datenzugriff;
    using GlobaleDefinitionen;


    /// <summary>
    /// Dienst zur Steuerung der Artikelaktionen
    /// </summary>
    public class ArtikelAktionenImplementation : ImplementationenBasis<ArtikelAktion, IArtikelAktionenMapper>, IArtikelAktionService
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="ArtikelAktionenImplementation"/> class.
        /// </summary>
        public ArtikelAktionenImplementation()
            : base(new ArtikelAktionenMapper())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ArtikelAktionenImplementation"/> class.
        /// </summary>
        /// <param name="mapper">Der zu verwendende mapper</param>
        public ArtikelAktionenImplementation(IArtikelAktionenMapper mapper)
            : base(mapper)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ArtikelAktionenImplementation"/> class (testwecke).
        /// </summary>
        /// <param name="mapper">Der zu verwendende mapper</param>
        /// <param name="sessionFactory">SessionFactory</param>
        public ArtikelAktionenImplementation(IArtikelAktionenMapper mapper, IDbSessionFactory sessionFactory)
            : base(mapper, sessionFactory)
        {
        }

        /// <summary>
        /// Sämtliche aktuell durchzuführenden Aktionen für den Artikel
        /// </summary>
        /// <param name="serverParameter">Serverparameter des aktuellen Benutzers</param>
        /// <param name="keyAgru">Artikelschlüssel</param>
        /// <param name="keyAaus">Ausführungsschlüssel</param>
        /// <returns>Liste mit aktuellen Artikelaktionen</returns>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public IList<ArtikelAktion> HoleArtikelAktionenFuer(ServerParameter serverParameter, int keyAgru, byte keyAaus)
        {
            // Pass-through with no checks of its own. Under ImpersonationOption.Allowed, WCF
            // impersonates the caller only if the service enables it.
            return Mapper.HoleArtikelAktionenFuer(serverParameter, keyAgru, keyAaus);
        }

    }
}
