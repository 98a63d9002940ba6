using System;
using System.Collections.Generic;
using ElvoNex.Implementationen.Artikelverwaltung;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public interface IKennzahlenWerteZeitraumService
    {
        IList<KennzahlenWerteZeitraum> HoleKennzahlenFuerTageOderWochen(ServerParameter parameter, int keyAgru, DateTime vonDatum, DateTime bisDatum);

        IList<KennzahlenWerteZeitraum> HoleKennzahlenFuerMonate(ServerParameter parameter, int keyAgru,
            DateTime vonDatum, DateTime bisDatum);
    }
}
