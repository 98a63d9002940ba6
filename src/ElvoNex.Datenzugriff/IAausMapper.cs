/*
 * Declares the aaus mapper's extra writes: storage place, NosAktiv settings and image names per
 * article key and byte variant key. It also declares batch forms for image names over a list of
 * aaus rows and for images over a list of identnummern.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IAausMapper : IDatenMapper<Aaus>
    {
        FehlerObjekt LoescheLagerplatzFuerArtikel(ServerParameter serverParameter, int keyAgru, byte keyAaus);
        FehlerObjekt AktualisiereLagerplatz(ServerParameter serverParameter, int keyAgru, byte keyAaus, string lagerplatz);
        FehlerObjekt SetzeNosAktivFuer(ServerParameter serverParameter, int keyAgru, byte keyAaus);
        FehlerObjekt SetzeNosAktivStatusFuer(ServerParameter serverParameter, int keyAgru, byte keyAaus, bool status);
        FehlerObjekt AktualisiereBildnamen(ServerParameter serverParameter, int keyAgru, byte keyAaus, string bildname);
        FehlerObjekt AktualisiereBildnamen(ServerParameter serverParameter, IList<Aaus> ausfuehrungen);
        FehlerObjekt AktualisiereBilderFuer(ServerParameter serverParameter, List<int> identnummern);
    }
}
