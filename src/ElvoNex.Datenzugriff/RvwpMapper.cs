/*
 * Writes single fields of dbo.rvwp positions and reads summed return quantities; every statement
 * is limited to the current mandant. Most writes go through _FuehreAus, which checks and stores
 * the server parameters, replaces AktuelleFehlermeldungen and merges the call's values into the
 * base parameter list. UpdateListeRvwp instead marks all elements as changed and hands them to the
 * generic SpeichereListe.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Abbildungen.Artikel;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Retourenpositionen (rvwp): Status und Retourennummer nach dem Druck, Gutschein, Retourenmenge je Ausfuehrung.</summary>
    public class RvwpMapper : DatenMapper<Rvwp>, IRvwpMapper
    {
        /// <summary>
        /// Retourennummer, posnr and supplier status are written in one UPDATE; the byte status is
        /// passed as short.
        /// </summary>
        public void AktualisiereRetoureNachDemDrucken(ServerParameter serverParameter, int keyRvwp, string retourennummer, int posnr, byte statusLieferant)
        {
            _FuehreAus(serverParameter, @"
UPDATE dbo.rvwp
   SET rvwp_retourennummer = @Retourennummer, rvwp_posnr = @Posnr, rvwp_status_lieferant = @Status
 WHERE rvwp_mandant = @Mandant AND rvwp_key_rvwp = @KeyRvwp",
                new Dictionary<string, object> { { "@KeyRvwp", keyRvwp }, { "@Retourennummer", retourennummer }, { "@Posnr", posnr }, { "@Status", (short)statusLieferant } });
        }

        public void SetzeStatusLieferant(ServerParameter serverParameter, int keyRvwp, byte status)
        {
            _FuehreAus(serverParameter, "UPDATE dbo.rvwp SET rvwp_status_lieferant = @Status WHERE rvwp_mandant = @Mandant AND rvwp_key_rvwp = @KeyRvwp",
                new Dictionary<string, object> { { "@KeyRvwp", keyRvwp }, { "@Status", (short)status } });
        }

        /// <summary>Setzt den Lieferantenstatus der Positionen (Schluessel durch Komma getrennt) auf 0 zurueck, loescht die Retourennummer und setzt den Wunsch.</summary>
        public void SetzeStatusLieferantZurueck(ServerParameter serverParameter, string keyRvwpListe, int? keyWunsch)
        {
            // " 12, 15,,20" parses to [12, 15, 20]: empty pieces are dropped and each piece is
            // trimmed. A non-numeric piece makes int.Parse throw before anything is written. Null
            // or only commas give an empty list and return without a statement.
            var schluessel = (keyRvwpListe ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => int.Parse(x.Trim())).ToList();
            if (schluessel.Count == 0)
            {
                return;
            }
            // The parsed integers are joined back as the IN list. The reset clears both
            // retourennummer and posnr along with the status.
            _FuehreAus(serverParameter, @"
UPDATE dbo.rvwp
   SET rvwp_status_lieferant = 0, rvwp_retourennummer = NULL, rvwp_posnr = NULL, rvwp_key_wunsch = @KeyWunsch
 WHERE rvwp_mandant = @Mandant AND rvwp_key_rvwp IN (" + string.Join(", ", schluessel) + ")",
                new Dictionary<string, object> { { "@KeyWunsch", keyWunsch } });
        }

        /// <summary>
        /// Every element is set to Geaendert, so SpeichereListe treats all of them as updates,
        /// including new ones. A null list skips the loop and is passed on as it is.
        /// </summary>
        public FehlerObjekt UpdateListeRvwp(ServerParameter serverParameter, IList<Rvwp> elemente)
        {
            foreach (var element in elemente ?? new List<Rvwp>())
            {
                element.Status = ElementStatus.Geaendert;
            }
            return SpeichereListe(serverParameter, elemente);
        }

        public FehlerObjekt UpdateGutschein(ServerParameter serverParameter, int keyRvwp, int? keyGuts, decimal? gutscheinwert, byte? antwortart)
        {
            // COALESCE keeps the stored credit value when gutscheinwert is null. keyGuts and
            // antwortart are written as given, and a null antwortart is passed as null.
            _FuehreAus(serverParameter, @"
UPDATE dbo.rvwp
   SET rvwp_key_guts = @KeyGuts, rvwp_gutschriftswert = COALESCE(@Gutscheinwert, rvwp_gutschriftswert), rvwp_antwortart = @Antwortart
 WHERE rvwp_mandant = @Mandant AND rvwp_key_rvwp = @KeyRvwp",
                new Dictionary<string, object>
                {
                    { "@KeyRvwp", keyRvwp }, { "@KeyGuts", keyGuts }, { "@Gutscheinwert", gutscheinwert },
                    { "@Antwortart", antwortart.HasValue ? (object)(short)antwortart.Value : null }
                });
            return AktuelleFehlermeldungen;
        }

        public KennzahlenWerteRvwp HoleKennzahlenWerte(ServerParameter serverParameter, int keyAgru, byte keyAaus)
        {
            _PruefeServerParameter(serverParameter);
            _ServerParameter = serverParameter;
            var parameter = _ErstelleParameterliste();
            parameter["@KeyAgru"] = keyAgru;
            parameter["@KeyAaus"] = (short)keyAaus;
            // Sums rvwp_menge over all positions of one article and execution. COALESCE gives 0
            // when there are none, and a null scalar also becomes 0m.
            var menge = DbZugriff.HoleSkalar(@"
SELECT COALESCE(SUM(rvwp_menge), 0)
  FROM dbo.rvwp WITH (NOLOCK)
 WHERE rvwp_mandant = @Mandant AND rvwp_key_agru = @KeyAgru AND rvwp_key_aaus = @KeyAaus", parameter);
            return new KennzahlenWerteRvwp { Retourenmenge = Convert.ToDecimal(menge ?? 0m) };
        }

        /// <summary>Retournierte Menge je Ausfuehrung der Artikel in der Tabelle tabellenname (Spalte agru_key_agru), eingeschraenkt durch filterZeitraum.</summary>
        public IList<Rvwp> HoleRetourenmenge(ServerParameter serverParameter, string tabellenname, IList<Filterkriterium> filterZeitraum)
        {
            // tabellenname goes into the SQL text as it is and must name a source with an
            // agru_key_agru column. filterZeitraum is applied before GROUP BY, so each sum covers
            // only the matching positions.
            return _HoleAlleFuerFilter(serverParameter, filterZeitraum, @"
SELECT rvwp_key_agru, rvwp_key_aaus, SUM(rvwp_menge) AS rvwp_menge
  FROM dbo.rvwp WITH (NOLOCK)
 WHERE rvwp_mandant = @Mandant
   AND rvwp_key_agru IN (SELECT agru_key_agru FROM " + tabellenname + ") " + PlatzhalterWhere + @"
 GROUP BY rvwp_key_agru, rvwp_key_aaus");
        }

        /// <summary>Die Retourenpositionen zu den Schluesseln (durch Komma getrennt), in der Reihenfolge ihrer Schluessel.</summary>
        public IList<Rvwp> HoleWerteFuer(ServerParameter serverParameter, string keyRvwpListe)
        {
            // The comma list becomes a SelectIn criterion on rvwp_key_rvwp through
            // Filterkriterium.FilterkriterienFuer.
            return _HoleAlleFuerFilter(serverParameter, Filterkriterium.FilterkriterienFuer(Filtertyp.Und, Operator.SelectIn, "rvwp_key_rvwp", keyRvwpListe),
                "SELECT * FROM dbo.rvwp WHERE rvwp_mandant = @Mandant " + PlatzhalterWhere + " ORDER BY rvwp_key_rvwp");
        }

        /// <summary>Schreibt den Gutschriftswert der geaenderten Positionen.</summary>
        public FehlerObjekt SpeichereGutschrift(ServerParameter serverParameter, IList<Rvwp> elemente)
        {
            // Each changed element gets its own UPDATE, and other elements are skipped. _FuehreAus
            // replaces AktuelleFehlermeldungen on every call, so the return value is the object
            // from the last statement. With no changed element, it is the object left by an
            // earlier call.
            foreach (var element in elemente.Where(x => x.Status == ElementStatus.Geaendert))
            {
                _FuehreAus(serverParameter, "UPDATE dbo.rvwp SET rvwp_gutschriftswert = @Wert WHERE rvwp_mandant = @Mandant AND rvwp_key_rvwp = @KeyRvwp",
                    new Dictionary<string, object> { { "@KeyRvwp", element.rvwp_key_rvwp }, { "@Wert", element.rvwp_gutschriftswert } });
            }
            return AktuelleFehlermeldungen;
        }

        /// <summary>
        /// The base parameters are built first; the given values then overwrite or add entries by
        /// name.
        /// </summary>
        private void _FuehreAus(ServerParameter serverParameter, string sql, Dictionary<string, object> werte)
        {
            _PruefeServerParameter(serverParameter);
            _ServerParameter = serverParameter;
            AktuelleFehlermeldungen = new FehlerObjekt();
            var parameter = _ErstelleParameterliste();
            foreach (var wert in werte)
            {
                parameter[wert.Key] = wert.Value;
            }
            DbZugriff.FuehreBefehlAus(sql, parameter);
        }
    }
}
