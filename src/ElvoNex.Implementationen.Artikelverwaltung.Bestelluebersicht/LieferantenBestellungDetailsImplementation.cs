/*
 * Service that loads supplier order details for a filter by passing all filter values unchanged to
 * its mapper, after the base class has prepared that mapper for the given server parameter.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ElvoNex.Datenzugriff;
using ElvoNex.Datenzugriff.Artikelverwaltung;
using GlobaleDefinitionen;

// ReSharper disable once CheckNamespace
namespace ElvoNex.Implementationen.Artikelverwaltung.Bestelluebersicht
{
    public class LieferantenBestellungDetailsImplementation : global::Implementationen.ImplementationenBasis<LieferantenBestellungDetails, ILieferantenBestellungDetailsMapper>, ILieferantenBestellungDetailsService
    {
        public LieferantenBestellungDetailsImplementation()
            : this(null)
        {
        }

        public LieferantenBestellungDetailsImplementation(ILieferantenBestellungDetailsMapper mapper) : base(mapper)
        {
            // Sets _Erzeuge to the factory method for ILieferantenBestellungDetailsMapper; the
            // constructor that takes a session factory leaves it unset.
            _Erzeuge = ArtikelverwaltungFabrik.Erzeuge<ILieferantenBestellungDetailsMapper>;
        }

        public LieferantenBestellungDetailsImplementation(ILieferantenBestellungDetailsMapper mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }

        /// <summary>
        /// Lets WCF run the operation under the caller's identity when impersonation is enabled for
        /// the service.
        /// </summary>
        [System.ServiceModel.OperationBehavior(Impersonation = System.ServiceModel.ImpersonationOption.Allowed)]
        public ObservableCollection<LieferantenBestellungDetails> LadeBestellungDetailsFuerFilter(ServerParameter serverParameter, List<int>bestellNummern, bool alleAuftragpositionenAnzeigen, string lieferantenArtikelNummer, string eigeneArtikelNummer, string artikelModell)
        {
            // Must run before Mapper is used, since the mapper depends on the server parameter.
            _ErstelleBenoetigtenMapper(serverParameter);
            return Mapper.LadeBestellungDetailsFuerFilter(serverParameter, bestellNummern, alleAuftragpositionenAnzeigen, lieferantenArtikelNummer, eigeneArtikelNummer, artikelModell);
        }
    }
}
