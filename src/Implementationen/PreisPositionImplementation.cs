/*
 * Passes two price lookups to the mapper held by the base class: one for an article group and
 * variant, one for a list of group keys from a start date. Both throw if no mapper is present.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ElvoNex.Datenzugriff;
using ElvoNex.Implementationen.Buchungen;
using GlobaleDefinitionen;
using System;

namespace Implementationen
{
    public class PreisPositionImplementation : ImplementationenBasis<PreisPosition, IPreisPositionMapper>, IPreisPositionService
    {
        /// <summary>
        /// The default mapper comes from DatenMapperFabrikImplementationenBuchungen, not from
        /// DatenMapperFabrik.
        /// </summary>
        public PreisPositionImplementation() : base( DatenMapperFabrikImplementationenBuchungen.Erzeuge<IPreisPositionMapper>() )  { }

        public PreisPositionImplementation( IPreisPositionMapper mapper ) : base( mapper ) { }

        public PreisPositionImplementation( IPreisPositionMapper mapper, IDbSessionFactory sessionFactory ) 
            : base( mapper, sessionFactory ) { }

        public ObservableCollection<PreisPosition> HoleArtikelpreiseFuer( ServerParameter parameter, int keyAgru, byte keyAaus )
        {
            // The guard turns a missing mapper into an Exception with a readable message instead
            // of a null dereference inside the call.
            if ( Mapper == null )
            {
                throw new Exception( "PreisPositionMapper null" );
            }

            return Mapper.HoleArtikelpreiseFuer( parameter, keyAgru, keyAaus );
        }

        /// <summary>
        /// This overload returns a List rather than an ObservableCollection. abDatum is passed to
        /// the mapper unchanged, so the date filtering happens there.
        /// </summary>
        public List<PreisPosition> HoleArtikelpreiseFuer( ServerParameter parameter, List<int> keyAgrus, DateTime abDatum )
        {
            if ( Mapper == null )
            {
                throw new Exception( "PreisPositionMapper null" );
            }

            return Mapper.HoleArtikelpreiseFuer( parameter, keyAgrus, abDatum );
        }
    }
}
