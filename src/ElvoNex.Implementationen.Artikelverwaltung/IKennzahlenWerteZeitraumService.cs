/*
 * WCF service contract returning KennzahlenWerteZeitraum entries for a keyAgru between a start and
 * an end date, in two forms: one for days or weeks and one for months.
 */
using System;
using System.Collections.Generic;
using ElvoNex.Implementationen.Artikelverwaltung;
using System.ServiceModel;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    [ServiceContract]
    public interface IKennzahlenWerteZeitraumService
    {
        [OperationContract]
        IList<KennzahlenWerteZeitraum> HoleKennzahlenFuerTageOderWochen(ServerParameter parameter, int keyAgru, DateTime vonDatum, DateTime bisDatum);

        [OperationContract]
        IList<KennzahlenWerteZeitraum> HoleKennzahlenFuerMonate(ServerParameter parameter, int keyAgru,
            DateTime vonDatum, DateTime bisDatum);
    }
}
