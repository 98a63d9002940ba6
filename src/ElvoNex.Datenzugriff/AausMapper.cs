/*
 * Writes single columns of aaus rows for one Mandant, article and variant: storage place, NOS flag
 * and image name. Each single-row setter goes through _Setze, which checks the server parameters
 * and runs one UPDATE keyed by Mandant, keyAgru and keyAaus. The list overload of
 * AktualisiereBildnamen calls the single-row one per element and collects the errors.
 * AktualisiereBilderFuer copies image names over from wawi_set, matched by ident number.
 */
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Tabelle aaus (Zeile je Mandant, Artikel, Ausfuehrung): Lagerplatz, NOS-Kennzeichen und Bildname einer Ausfuehrung.
    /// </summary>
    public class AausMapper : FachschluesselDatenMapper<Aaus>, IAausMapper
    {
        /// <summary>
        /// Rows are matched by ident number, which is the article key * 100 + the variant key; for
        /// example, article 1234 with variant 5 gives 123405. The COALESCE test skips wawi_set rows
        /// whose image name is NULL or empty, so the current aaus_bild_name stays.
        /// </summary>
        private const string _SqlBilderAusWawiSet = @"
UPDATE dbo.aaus
   SET aaus_bild_name = wawi_set_bild_name
  FROM dbo.wawi_set
 WHERE wawi_set_mandant = aaus_mandant
   AND wawi_set_identnummer = aaus_key_agru * 100 + aaus_key_aaus
   AND aaus_mandant = @Mandant
   AND wawi_set_identnummer = @Identnummer
   AND COALESCE(wawi_set_bild_name, '') <> ''";

        public AausMapper() : base(true, "aaus_mandant", "aaus_key_agru", "aaus_key_aaus")
        {
        }

        public FehlerObjekt LoescheLagerplatzFuerArtikel(ServerParameter serverParameter, int keyAgru, byte keyAaus)
        {
            // The clause assigns NULL itself, so the null passed as @Wert is not referenced by the
            // statement.
            return _Setze(serverParameter, keyAgru, keyAaus, "aaus_lagerplatz = NULL", null);
        }

        public FehlerObjekt AktualisiereLagerplatz(ServerParameter serverParameter, int keyAgru, byte keyAaus, string lagerplatz)
        {
            return _Setze(serverParameter, keyAgru, keyAaus, "aaus_lagerplatz = @Wert", lagerplatz);
        }

        public FehlerObjekt SetzeNosAktivFuer(ServerParameter serverParameter, int keyAgru, byte keyAaus)
        {
            return SetzeNosAktivStatusFuer(serverParameter, keyAgru, keyAaus, true);
        }

        public FehlerObjekt SetzeNosAktivStatusFuer(ServerParameter serverParameter, int keyAgru, byte keyAaus, bool status)
        {
            return _Setze(serverParameter, keyAgru, keyAaus, "aaus_nos_aktiv = @Wert", status);
        }

        public FehlerObjekt AktualisiereBildnamen(ServerParameter serverParameter, int keyAgru, byte keyAaus, string bildname)
        {
            return _Setze(serverParameter, keyAgru, keyAaus, "aaus_bild_name = @Wert", bildname);
        }

        public FehlerObjekt AktualisiereBildnamen(ServerParameter serverParameter, IList<Aaus> ausfuehrungen)
        {
            var fehler = new FehlerObjekt();
            // A null list updates nothing and returns an empty FehlerObjekt. Each element gets its
            // own UPDATE, and errors in one do not stop the next.
            foreach (var aaus in ausfuehrungen ?? new List<Aaus>())
            {
                fehler.AddRange(AktualisiereBildnamen(serverParameter, aaus.aaus_key_agru, aaus.aaus_key_aaus, aaus.aaus_bild_name));
            }
            return fehler;
        }

        /// <summary>
        /// Uebernimmt den Bildnamen aus dem Wawi-Set (wawi_set) fuer jede Identnummer (Artikel * 100 + Ausfuehrung);
        /// ohne Bildnamen im Wawi-Set bleibt der alte.
        /// </summary>
        public FehlerObjekt AktualisiereBilderFuer(ServerParameter serverParameter, List<int> identnummern)
        {
            _PruefeServerParameter(serverParameter);
            // Duplicate ident numbers are dropped so each runs once. Row counts are not checked,
            // and the result is an empty FehlerObjekt.
            foreach (var identnummer in (identnummern ?? new List<int>()).Distinct())
            {
                DbZugriff.FuehreBefehlAus(_SqlBilderAusWawiSet, new Dictionary<string, object>
                {
                    { "@Mandant", serverParameter.Mandant },
                    { "@Identnummer", identnummer }
                });
            }
            return new FehlerObjekt();
        }

        private FehlerObjekt _Setze(ServerParameter serverParameter, int keyAgru, byte keyAaus, string zuweisung, object wert)
        {
            _PruefeServerParameter(serverParameter);
            // zuweisung goes into the SQL text as given, and the value travels separately as
            // @Wert; the byte key is widened to short before binding.
            DbZugriff.FuehreBefehlAus(
                "UPDATE dbo.aaus SET " + zuweisung + " WHERE aaus_mandant = @Mandant AND aaus_key_agru = @KeyAgru AND aaus_key_aaus = @KeyAaus",
                new Dictionary<string, object>
                {
                    { "@Mandant", serverParameter.Mandant },
                    { "@KeyAgru", keyAgru },
                    { "@KeyAaus", (short)keyAaus },
                    { "@Wert", wert }
                });
            return new FehlerObjekt();
        }
    }
}
