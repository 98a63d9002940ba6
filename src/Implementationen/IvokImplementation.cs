/*
 * Invoice header service on the generic base with an IvokMapper. Besides the inherited operations,
 * it offers status and supplier data updates that go straight to the mapper. Unlike the inherited
 * operations, these have no try/catch, so mapper exceptions reach the caller.
 */
using ElvoNex.Datenzugriff.Artikelverwaltung;
using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>Die Rechnungskoepfe (ivok).</summary>
    public class IvokImplementation : ImplementationenBasis<Ivok, IIvokMapper>, IIvokService
    {
        public IvokImplementation() : base(new IvokMapper())
        {
        }

        public FehlerObjekt AktualisiereStatus(ServerParameter serverParameter)
        {
            return Mapper.AktualisiereStatus(serverParameter);
        }

        /// <summary>
        /// Passes the key pair and the new status unchanged to the mapper.
        /// </summary>
        public FehlerObjekt AktualisiereStatusFuer(ServerParameter serverParameter, int keyIvod, short keyIvok, byte status)
        {
            return Mapper.AktualisiereStatusFuer(serverParameter, keyIvod, keyIvok, status);
        }

        public FehlerObjekt AktualisiereLieferantendatenAusLieferantenstamm(ServerParameter serverParameter)
        {
            return Mapper.AktualisiereLieferantendatenAusLieferantenstamm(serverParameter);
        }

        public FehlerObjekt AktualisiereLieferantendatenAusArtikelstamm(ServerParameter serverParameter)
        {
            return Mapper.AktualisiereLieferantendatenAusArtikelstamm(serverParameter);
        }
    }
}
