/*
 * Article info service that passes its one query, resolving a semicolon-separated EAN list into
 * ArtikelInfo entries, straight to the mapper held by the base class. The constructors differ only
 * in where that mapper comes from: DatenMapperFabrik, or the caller, optionally together with a
 * session factory.
 */
using System.Collections.Generic;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class ArtikelInfoImplementation : ImplementationenBasis<ArtikelInfo, IArtikelInfoMapper>, IArtikelInfoService
    {
        public ArtikelInfoImplementation() : base(DatenMapperFabrik.Erzeuge<IArtikelInfoMapper>())
        {
        }

        /// <summary>
        /// Ermittelt ArtikelInfos aus einer Liste von EANs
        /// </summary>
        /// <param name="aenliste">String der AENs getrennt mit ";"</param>
        [System.ServiceModel.OperationBehavior(Impersonation = System.ServiceModel.ImpersonationOption.Allowed)]
        public IList<ArtikelInfo> ErmittleArtikelInfosAusEans(ServerParameter serverParameter, string aenliste)
        {
            return Mapper.ErmittleArtikelInfosAusEans(serverParameter, aenliste);
        }

        public ArtikelInfoImplementation(IArtikelInfoMapper mapper) : base(mapper)
        {
        }

        public ArtikelInfoImplementation(IArtikelInfoMapper mapper, IDbSessionFactory sessionFactory) : base(mapper,sessionFactory)
        {
        }
    }
}
