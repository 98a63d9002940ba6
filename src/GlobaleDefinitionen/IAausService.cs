/*
 * WCF contract for Aaus records that adds, on top of the inherited IImplementation<Aaus>
 * operations, calls that change one execution identified by keyAgru and keyAaus, or several at
 * once. Every added operation reports its outcome as a FehlerObjekt instead of throwing it to the
 * caller.
 */
using System.Collections.Generic;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Die Ausfuehrungen (aaus): Lagerplatz, NOS-Kennzeichen und Bildnamen.</summary>
    [ServiceContract]
    public interface IAausService : IImplementation<Aaus>
    {
        /// <summary>
        /// Identified only by the location string, unlike the per-article operations below, which
        /// take keyAgru and keyAaus.
        /// </summary>
        [OperationContract]
        FehlerObjekt LoescheLagerplatzFuerAlleArtikel(ServerParameter serverParameter, string lagerplatz);

        [OperationContract]
        FehlerObjekt LoescheLagerplatzFuerArtikel(ServerParameter serverParameter, int keyAgru, byte keyAaus);

        [OperationContract]
        FehlerObjekt OrdneArtikelLagerplatzZu(ServerParameter serverParameter, int keyAgru, byte keyAaus, string lagerplatz);

        /// <summary>
        /// Takes no status value, and lists keyAaus before keyAgru, the reverse of its neighbours;
        /// callers must keep this order.
        /// </summary>
        [OperationContract]
        FehlerObjekt AktualisiereNosAktivFuer(ServerParameter serverParameter, byte keyAaus, int keyAgru);

        [OperationContract]
        FehlerObjekt SetzeNosAktivStatusFuer(ServerParameter serverParameter, int keyAgru, byte keyAaus, bool status);

        /// <summary>
        /// Both AktualisiereBildnamen overloads share one C# name, and WCF rejects overloaded
        /// operation names, so each Name gives them separate names on the wire.
        /// </summary>
        [OperationContract(Name = "AktualisiereBildnamenFuerAusfuehrung")]
        FehlerObjekt AktualisiereBildnamen(ServerParameter serverParameter, int keyAgru, byte keyAaus, string bildname);

        [OperationContract(Name = "AktualisiereBildnamenFuerAusfuehrungen")]
        FehlerObjekt AktualisiereBildnamen(ServerParameter serverParameter, IList<Aaus> ausfuehrungen);

        /// <summary>
        /// Takes a list of identnummern rather than the keyAgru/keyAaus pair the other calls use.
        /// </summary>
        [OperationContract]
        FehlerObjekt AktualilsiereBilderFuer(ServerParameter serverParameter, List<int> identnummern);
    }
}
