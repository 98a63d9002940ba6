/*
 * Loads Ambm records through the mapper held by the generic base class. The one query here builds
 * three equality filters on article group, variant and supplier keys. It returns the first record
 * the mapper delivers, or null.
 */
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class AmbmImplementation : ImplementationenBasis<Ambm, IAmbmMapper>, IAmbmService
    {
        #region Konstruktor
        /// <summary>
        /// The default mapper comes from DatenMapperFabrik; the other constructors take a mapper
        /// and optionally a session factory from outside.
        /// </summary>
        public AmbmImplementation()
            : base( DatenMapperFabrik.Erzeuge<IAmbmMapper>() )
        {
        }

        public AmbmImplementation( IAmbmMapper mapper )
            : base( mapper )
        {
        }

        public AmbmImplementation( IAmbmMapper mapper, IDbSessionFactory sessionFactory )
            : base( mapper, sessionFactory )
        {
        }
        #endregion Konstruktor

        [OperationBehavior( Impersonation = ImpersonationOption.Allowed )]
        public Ambm HoleMindestbestellmengeFuerArtikel( ServerParameter parameter, int keyAgru, byte keyAaus, int keyLief )
        {
            List<Filterkriterium> filterkriteriums = _ErstelleFilterFuerAmbm( keyAgru, keyAaus, keyLief );
            var ambmListe = Mapper.HoleAlleFuerFilter( parameter, filterkriteriums );

            // A null list and an empty list both give null. With several matches the first in the
            // mapper's order wins, since nothing here sorts.
            if ( ambmListe == null ) return null;
            return ambmListe.FirstOrDefault();
        }

        /// <summary>
        /// The supplier key is declared nullable, but the only caller passes an int, so that filter
        /// value is never null here.
        /// </summary>
        private List<Filterkriterium> _ErstelleFilterFuerAmbm( int keyAgru, byte keyAaus, int? keyLiefBevorzugt )
        {
            List<Filterkriterium> filterkriteriums =
                new List<Filterkriterium>
                {
                    new Filterkriterium
                    {
                        Filtertyp = Filtertyp.Default,
                        Operator = Operator.Gleich,
                        Tabellenfeld = "ambm_key_agru",
                        Wert = keyAgru
                    },
                    new Filterkriterium
                    {
                        Filtertyp = Filtertyp.Default,
                        Operator = Operator.Gleich,
                        Tabellenfeld = "ambm_key_aaus",
                        Wert = keyAaus
                    },
                    new Filterkriterium
                    {
                        Filtertyp = Filtertyp.Default,
                        Operator = Operator.Gleich,
                        Tabellenfeld = "ambm_key_lief",
                        Wert = keyLiefBevorzugt
                    }
                };

            return filterkriteriums;
        }
    }
}
