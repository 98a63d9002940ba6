/*
 * Mapl service with two marketplace lookups. Each first ensures a mapper and then passes every
 * argument unchanged to IMaplMapper, without the base's catch, so exceptions reach the caller.
 */
using System.Collections.Generic;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class MaplImplementation : ImplementationenBasis<Mapl, IMaplMapper>, IMaplService
    {
        public MaplImplementation() : base(new MaplMapper())
        {
        }

        public MaplImplementation(IMaplMapper mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }

        /// <summary>
        /// kontext, spaltenDefinition and keyAgruListe are passed through as given; the mapper
        /// decides what they select.
        /// </summary>
        public IList<Mapl> HoleAktiveMarktplaetzeFuerDieArtikel(ServerParameter parameter, string kontext, string spaltenDefinition, IList<int> keyAgruListe)
        {
            _ErstelleBenoetigtenMapper(parameter);
            return Mapper.HoleAktiveMarktplaetzeFuerDieArtikel(parameter, kontext, spaltenDefinition, keyAgruListe);
        }

        public IList<Mapl> HoleAlleMaplAktivUndNichtAktiv(ServerParameter parameter, int keyAgru, byte keyAaus)
        {
            _ErstelleBenoetigtenMapper(parameter);
            return Mapper.HoleAlleMaplAktivUndNichtAktiv(parameter, keyAgru, keyAaus);
        }
    }
}
