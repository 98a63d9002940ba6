/*
 * Reads ANB positions from three sources (open order lines, booked goods receipts and delivery
 * advices) and writes order status, checked flags, advice status and receipt header data back.
 * Each read runs a query sorted by position key and hands the reader to _LiesPositionen, which
 * groups consecutive rows into one AnbPosition with one AnbPositionGroesse per row. Where both are
 * read, order lines precede the receipts of the same selection in the shared collection. Every
 * query and update builds its parameters through _Parameter, which checks and stores the server
 * parameters first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using ElvoNex.Globaledefinitionen.Artikelverwaltung;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Die ANB-Positionen eines Lieferanten: offene Auftragspositionen (bpag je Auftrag, Position und Filiale, die Groessen mit offener
    /// Menge), gebuchte Wareneingaenge (wpag je wkop, wpar und Filiale, mit dem Auftrag, auf den sie gebucht wurden) und Lieferavise
    /// (dadp je dadk, Artikel und Filiale). 0 in einem Suchfeld heisst: alle.
    /// </summary>
    public class AnbPositionMapper : DatenMapper<AnbPosition>, IAnbPositionMapper
    {
        /// <summary>
        /// This is the dadp_status value that AktualisiereStatus writes to mark advice positions as
        /// booked.
        /// </summary>
        private const byte _DesAdvGebucht = 7;

        /// <summary>
        /// A search value of 0 disables its condition, and a missing received quantity counts as 0.
        /// The LEFT JOIN keeps lines whose article has no agru row, leaving agru_anr NULL. The
        /// ORDER BY keeps all sizes of one order, line and branch together, which the grouping in
        /// _LiesPositionen relies on.
        /// </summary>
        private const string _SqlAuftragspositionen = @"
SELECT bpag_bestnr, bpag_lfd_nr, bpag_key_fili, bpag_key_agru, bpag_key_aaus, bpag_pos_ref, bpag_menge, COALESCE(bpag_eing_menge, 0) AS eing_menge,
       bpag_ek_brutto, bpag_ek, bpag_ek_kosten, bpag_ek_lief, bpag_kurs, bpag_vk_soll_brutto, bpag_key_akez, bpag_key_prak, bpag_key_vert,
       bpag_waer, bkop_key_lief, bkop_beig, bkop_auftragsnr, agru_anr
  FROM dbo.bpag
  JOIN dbo.bkop ON bkop_mandant = bpag_mandant AND bkop_bestnr = bpag_bestnr
  LEFT JOIN dbo.agru ON agru_mandant = bpag_mandant AND agru_key_agru = bpag_key_agru
 WHERE bpag_mandant = @Mandant AND (@BestNr = 0 OR bpag_bestnr = @BestNr) AND (@LfdNr = 0 OR bpag_lfd_nr = @LfdNr)
   AND (@KeyAgru = 0 OR bpag_key_agru = @KeyAgru) AND (@KeyLief = 0 OR bkop_key_lief = @KeyLief)
 ORDER BY bpag_bestnr, bpag_lfd_nr, bpag_key_fili, bpag_pos_ref";

        private const string _SqlWareneingaenge = @"
SELECT wpag_key_wkop, wpag_key_wpar, wpag_key_wpag, wpag_key_fili, wpag_pos_ref, wpag_menge, wpag_key_vert, wpag_key_akez, wpag_ek_brutto,
       wpag_ek_netto, wpag_vk_akt, wpag_verteilt, COALESCE(wpag_bestnr, 0) AS bestnr, COALESCE(wpag_lfd_nr, 0) AS lfd_nr, wpar_key_agru,
       wpar_key_aaus, wkop_key_lief, wkop_lieferscheinnr, wkop_rechnungsdatum, wkop_eingangsdatum, wkop_beig, agru_anr
  FROM dbo.wpag
  JOIN dbo.wpar ON wpar_key_wkop = wpag_key_wkop AND wpar_key_wpar = wpag_key_wpar
  JOIN dbo.wkop ON wkop_key_wkop = wpag_key_wkop
  LEFT JOIN dbo.agru ON agru_mandant = wpag_mandant AND agru_key_agru = wpar_key_agru
 WHERE wpag_mandant = @Mandant AND (@KeyAgru = 0 OR wpar_key_agru = @KeyAgru) AND (@KeyWkop = 0 OR wpag_key_wkop = @KeyWkop)
   AND (@KeyWpar = 0 OR wpag_key_wpar = @KeyWpar) AND (@BestNr = 0 OR (wpag_bestnr = @BestNr AND (@LfdNr = 0 OR wpag_lfd_nr = @LfdNr)))
   AND (@KeyLief = 0 OR wkop_key_lief = @KeyLief)
 ORDER BY wpag_key_wkop, wpag_key_wpar, wpag_key_fili, wpag_pos_ref";

        /// <summary>
        /// Here no value means all: a dadk key is required and only the listed dadp keys are read,
        /// so an empty list returns no rows. Sorting by article, variant, branch and size groups
        /// the advices of one article at one branch.
        /// </summary>
        private const string _SqlLieferavise = @"
SELECT dadp_key_dadk, dadp_key_dadp, dadp_key_agru, dadp_key_aaus, dadp_key_fili, dadp_pos_ref, dadp_menge, dadp_status,
       dadk_key_lief, dadk_lieferscheinnr, agru_anr
  FROM dbo.dadp
  JOIN dbo.dadk ON dadk_mandant = dadp_mandant AND dadk_key_dadk = dadp_key_dadk
  LEFT JOIN dbo.agru ON agru_mandant = dadp_mandant AND agru_key_agru = dadp_key_agru
 WHERE dadp_mandant = @Mandant AND dadp_key_dadk = @KeyDadk AND dadp_key_dadp = ANY(@KeyDadps)
 ORDER BY dadp_key_agru, dadp_key_aaus, dadp_key_fili, dadp_pos_ref";

        public AnbPositionMapper()
        {
        }

        public AnbPositionMapper(IDbZugriff dbZugriff) : base(dbZugriff)
        {
        }

        public FehlerObjekt AktualisiereBestellstatus(ServerParameter serverParameter, List<int> bestellNummern, byte status)
        {
            var parameter = _Parameter(serverParameter);
            parameter["@BestNr"] = bestellNummern.ToArray();
            parameter["@Status"] = (short)status;
            var geaendert = DbZugriff.FuehreBefehlAus("UPDATE dbo.bkop SET bkop_statusbest = @Status WHERE bkop_mandant = @Mandant AND bkop_bestnr = ANY(@BestNr)", parameter);
            // For example, [5, 5, 8] counts as 2 distinct orders. If only order 5 exists, 1 row is
            // updated and the error is returned, while order 5 keeps its new status.
            return geaendert == bestellNummern.Distinct().Count() ? new FehlerObjekt() : new FehlerObjekt("Nicht alle Auftraege wurden gefunden.");
        }

        /// <summary>Setzt die Auftragsposition und ihre Wareneingaenge auf geprueft; zurueck kommen die Parameter, die gefunden wurden.</summary>
        public IList<BpagParameter> AktualisiereGeprueft(ServerParameter serverParameter, IList<BpagParameter> parameterListe)
        {
            var geprueft = new List<BpagParameter>();
            foreach (var bpagParameter in parameterListe)
            {
                var parameter = _Parameter(serverParameter);
                parameter["@BestNr"] = bpagParameter.BestNr;
                parameter["@LfdNr"] = bpagParameter.LfdNr;
                parameter["@KeyWpags"] = (bpagParameter.KeyWpags ?? new List<int>()).ToArray();
                // Both updates share one parameter list, and each uses only its own entries. A
                // parameter counts as found when either the order line or any of its receipt sizes
                // was updated (e.g. 0 + 2 rows). A null KeyWpags binds an empty array, which
                // matches no wpag row.
                var geaendert = DbZugriff.FuehreBefehlAus("UPDATE dbo.bpag SET bpag_geprueft = true WHERE bpag_mandant = @Mandant AND bpag_bestnr = @BestNr AND bpag_lfd_nr = @LfdNr", parameter)
                                + DbZugriff.FuehreBefehlAus("UPDATE dbo.wpag SET wpag_geprueft = true WHERE wpag_mandant = @Mandant AND wpag_key_wpag = ANY(@KeyWpags)", parameter);
                if (geaendert > 0)
                {
                    geprueft.Add(bpagParameter);
                }
            }
            return geprueft;
        }

        public ObservableCollection<AnbPosition> HoleAlleAnbPositionenFuer(ServerParameter serverParameter, AnbAuftragsauswahlFilterParameter filterParameter)
        {
            var positionen = new ObservableCollection<AnbPosition>();
            // LfdNr 0 reads every line of the order number; lines with nothing open are dropped
            // inside _HoleAuftragspositionen.
            _HoleAuftragspositionen(serverParameter, positionen, filterParameter.BestellNr, 0, filterParameter.KeyAgru, filterParameter.KeyLief);
            // The receipts get the same order number and article but no line number, so receipts
            // for every line of that order follow, with their order keys kept.
            _HoleWareneingaenge(serverParameter, positionen, new AnbAusgewaehltePosition { BestellNr = filterParameter.BestellNr, KeyAgru = filterParameter.KeyAgru }, filterParameter.KeyLief, true);
            return positionen;
        }

        public ObservableCollection<AnbPosition> HoleAlleAnbPositionenFuer(ServerParameter serverParameter, IList<AnbAusgewaehltePosition> positionen)
        {
            var gelesen = new ObservableCollection<AnbPosition>();
            // Selections without an order number are skipped. For each other selection, the order
            // line comes first and then the receipts booked on it, with article and supplier
            // unrestricted; a LaufendeNr of 0 reads the whole order.
            foreach (var position in positionen.Where(x => x.BestellNr > 0))
            {
                _HoleAuftragspositionen(serverParameter, gelesen, position.BestellNr, position.LaufendeNr, 0, 0);
                _HoleWareneingaenge(serverParameter, gelesen, new AnbAusgewaehltePosition { BestellNr = position.BestellNr, LaufendeNr = position.LaufendeNr }, 0, true);
            }
            return gelesen;
        }

        public ObservableCollection<AnbPosition> HoleAlleAnbPositionenOhneAuftragFuer(ServerParameter serverParameter, IList<AnbAusgewaehltePosition> positionen)
        {
            var gelesen = new ObservableCollection<AnbPosition>();
            foreach (var position in positionen)
            {
                // Each selection is searched by its receipt, receipt line, article and order keys.
                // The order keys are copied into the positions only when the selection has an
                // order number.
                _HoleWareneingaenge(serverParameter, gelesen, position, 0, position.BestellNr > 0);
            }
            return gelesen;
        }

        public ObservableCollection<AnbPosition> HoleAlleAnbPositionenDesAdvFuer(ServerParameter serverParameter, IList<AnbAusgewaehltePosition> positionen)
        {
            var gelesen = new ObservableCollection<AnbPosition>();
            // Only selections with a dadk key are read, one query each; a null dadp list binds an
            // empty array and yields nothing.
            foreach (var position in positionen.Where(x => x.KeyDadk > 0))
            {
                var parameter = _Parameter(serverParameter);
                parameter["@KeyDadk"] = position.KeyDadk;
                parameter["@KeyDadps"] = (position.KeyDadpListe ?? new List<int>()).ToArray();
                // Groessen[0] in the grouping test always exists for a listed position, because
                // _LiesPositionen adds the first size right after creating it.
                DbZugriff.LiesDaten(_SqlLieferavise, parameter, leser => _LiesPositionen(leser, gelesen,
                    r => new AnbPosition
                    {
                        KeyAgru = _Int(r, "dadp_key_agru"), KeyAaus = (byte)_Int(r, "dadp_key_aaus"), KeyFili = _Int(r, "dadp_key_fili"),
                        KeyLief = _Int(r, "dadk_key_lief"), Lieferscheinnummer = r["dadk_lieferscheinnr"] as string, Artikelnummer = r["agru_anr"] as string
                    },
                    (p, r) => p.KeyFili == _Int(r, "dadp_key_fili") && p.KeyAgru == _Int(r, "dadp_key_agru") && p.KeyAaus == _Int(r, "dadp_key_aaus") && p.Groessen[0].KeyDadk == _Int(r, "dadp_key_dadk"),
                    (p, r) =>
                    {
                        var menge = _Int(r, "dadp_menge");
                        // A position takes the highest status among its sizes, so sizes with
                        // status 3 and 7 give 7. The booking quantity starts at the advised
                        // quantity.
                        p.DesAdvStatus = Math.Max(p.DesAdvStatus, _Int(r, "dadp_status"));
                        p.Groessen.Add(new AnbPositionGroesse
                        {
                            PosRef = (byte)_Int(r, "dadp_pos_ref"), KeyDadk = _Int(r, "dadp_key_dadk"), KeyDadp = _Int(r, "dadp_key_dadp"),
                            DesAdvMenge = menge, BuchungsMenge = menge
                        });
                    }));
            }
            return gelesen;
        }

        /// <summary>Setzt die Lieferavispositionen des Filters auf gebucht.</summary>
        public FehlerObjekt AktualisiereStatus(ServerParameter serverParameter, List<Filterkriterium> filter)
        {
            var wandler = new FilterWandler();
            // FilterWandler turns the criteria into condition text plus its own parameters, which
            // are merged into the Mandant parameters; an entry with the same key replaces the
            // earlier value.
            var bedingung = wandler.Wandle(filter);
            var parameter = _Parameter(serverParameter);
            foreach (var eintrag in wandler.Parameter)
            {
                parameter[eintrag.Key] = eintrag.Value;
            }
            parameter["@Status"] = (short)_DesAdvGebucht;
            // With an empty condition, every dadp row of the Mandant gets the booked status. The
            // row count is not checked, and the result is an empty FehlerObjekt.
            DbZugriff.FuehreBefehlAus("UPDATE dbo.dadp SET dadp_status = @Status WHERE dadp_mandant = @Mandant" + (bedingung.Length == 0 ? string.Empty : " AND (" + bedingung + ")"), parameter);
            return new FehlerObjekt();
        }

        public FehlerObjekt AktualisiereWkopDaten(ServerParameter serverParameter, List<int> keyWkops, string lieferscheinNummer, string rechnungsNummer, DateTime? rechnungsDatum)
        {
            var parameter = _Parameter(serverParameter);
            parameter["@KeyWkops"] = keyWkops.ToArray();
            // Null values are bound as DBNull, so they clear the columns rather than keep the old
            // values.
            parameter["@LieferscheinNr"] = (object)lieferscheinNummer ?? DBNull.Value;
            parameter["@RechnungsNr"] = (object)rechnungsNummer ?? DBNull.Value;
            parameter["@RechnungsDatum"] = (object)rechnungsDatum ?? DBNull.Value;
            var geaendert = DbZugriff.FuehreBefehlAus(@"UPDATE dbo.wkop SET wkop_lieferscheinnr = @LieferscheinNr, wkop_rechnungsnr = @RechnungsNr,
       wkop_rechnungsdatum = @RechnungsDatum WHERE wkop_key_wkop = ANY(@KeyWkops)", parameter);
            // Success needs one updated row per list entry. Rows that were found stay updated even
            // when the error is returned.
            return geaendert == keyWkops.Count ? new FehlerObjekt() : new FehlerObjekt("Nicht alle Wareneingaenge wurden gefunden.");
        }

        private void _HoleAuftragspositionen(ServerParameter serverParameter, ObservableCollection<AnbPosition> positionen, int bestNr, int lfdNr, int keyAgru, int keyLief)
        {
            var parameter = _Parameter(serverParameter);
            parameter["@BestNr"] = bestNr;
            parameter["@LfdNr"] = lfdNr;
            parameter["@KeyAgru"] = keyAgru;
            parameter["@KeyLief"] = keyLief;
            // Rows are first grouped into a local collection, so that only positions with
            // something open are passed on.
            var gelesen = new ObservableCollection<AnbPosition>();
            DbZugriff.LiesDaten(_SqlAuftragspositionen, parameter, leser => _LiesPositionen(leser, gelesen,
                r => new AnbPosition
                {
                    BestellNr = _Int(r, "bpag_bestnr"), LfdNr = (short)_Int(r, "bpag_lfd_nr"), KeyFili = _Int(r, "bpag_key_fili"),
                    KeyAgru = _Int(r, "bpag_key_agru"), KeyAaus = (byte)_Int(r, "bpag_key_aaus"), KeyLief = _Int(r, "bkop_key_lief"),
                    Waehrung = r["bpag_waer"] as string, Beig = r["bkop_beig"] as string, EigeneAuftragsnummer = r["bkop_auftragsnr"] as string,
                    Artikelnummer = r["agru_anr"] as string, KeyVert = r["bpag_key_vert"] as int?
                },
                (p, r) => p.BestellNr == _Int(r, "bpag_bestnr") && p.LfdNr == _Int(r, "bpag_lfd_nr") && p.KeyFili == _Int(r, "bpag_key_fili"),
                (p, r) =>
                {
                    var menge = _Int(r, "bpag_menge");
                    var weMenge = _Int(r, "eing_menge");
                    // Over-delivery does not go negative: 10 ordered and 12 received gives 0, not
                    // -2. The booking quantity starts at the open quantity.
                    var offen = Math.Max(menge - weMenge, 0);
                    p.Groessen.Add(new AnbPositionGroesse
                    {
                        PosRef = (byte)_Int(r, "bpag_pos_ref"), Menge = menge, WeMenge = weMenge, Offen = offen, BuchungsMenge = offen,
                        EkBrutto = _Dezimal(r, "bpag_ek_brutto"), EkNetto = _Dezimal(r, "bpag_ek"), EkKosten = _Dezimal(r, "bpag_ek_kosten"),
                        EkLief = _Dezimal(r, "bpag_ek_lief"), Kurs = _Dezimal(r, "bpag_kurs"), VkSoll = _Dezimal(r, "bpag_vk_soll_brutto"),
                        KeyAkez = r["bpag_key_akez"] as int? ?? 0, KeyPrak = r["bpag_key_prak"] as int?, KeyVert = r["bpag_key_vert"] as int?
                    });
                }));
            // A kept position keeps all of its sizes, including those with nothing open.
            foreach (var position in gelesen.Where(p => p.Offen > 0))
            {
                positionen.Add(position);
            }
        }

        private void _HoleWareneingaenge(ServerParameter serverParameter, ObservableCollection<AnbPosition> positionen, AnbAusgewaehltePosition suche, int keyLief, bool mitAuftrag)
        {
            var parameter = _Parameter(serverParameter);
            parameter["@KeyAgru"] = suche.KeyAgru;
            parameter["@KeyWkop"] = suche.KeyWkop;
            parameter["@KeyWpar"] = suche.KeyWpar;
            parameter["@BestNr"] = suche.BestellNr;
            parameter["@LfdNr"] = suche.LaufendeNr;
            parameter["@KeyLief"] = keyLief;
            // Positions are appended straight to the caller's collection, with no filter on
            // quantities.
            DbZugriff.LiesDaten(_SqlWareneingaenge, parameter, leser => _LiesPositionen(leser, positionen,
                r => new AnbPosition
                {
                    BestellNr = mitAuftrag ? _Int(r, "bestnr") : 0, LfdNr = mitAuftrag ? (short)_Int(r, "lfd_nr") : (short)0,
                    KeyWkop = _Int(r, "wpag_key_wkop"), KeyWpar = (short)_Int(r, "wpag_key_wpar"), KeyWpag = _Int(r, "wpag_key_wpag"),
                    KeyFili = _Int(r, "wpag_key_fili"), KeyAgru = _Int(r, "wpar_key_agru"), KeyAaus = (byte)_Int(r, "wpar_key_aaus"),
                    KeyLief = _Int(r, "wkop_key_lief"), Lieferscheinnummer = r["wkop_lieferscheinnr"] as string, Beig = r["wkop_beig"] as string,
                    RechnungsDatum = r["wkop_rechnungsdatum"] as DateTime?, Wareneingangsdatum = r["wkop_eingangsdatum"] as DateTime?,
                    Artikelnummer = r["agru_anr"] as string, KeyVert = r["wpag_key_vert"] as int?, Verteilt = true
                },
                (p, r) => p.KeyWkop == _Int(r, "wpag_key_wkop") && p.KeyWpar == _Int(r, "wpag_key_wpar") && p.KeyFili == _Int(r, "wpag_key_fili"),
                (p, r) =>
                {
                    var menge = _Int(r, "wpag_menge");
                    // Verteilt starts true and is ANDed per size, so one undistributed size marks
                    // the whole position as not distributed.
                    p.Verteilt = p.Verteilt && (bool)r["wpag_verteilt"];
                    // Both the ordered and the received quantity are set to the booked receipt
                    // quantity.
                    p.Groessen.Add(new AnbPositionGroesse
                    {
                        PosRef = (byte)_Int(r, "wpag_pos_ref"), Menge = menge, WeMenge = menge, KeyWpag = _Int(r, "wpag_key_wpag"),
                        KeyVert = r["wpag_key_vert"] as int?, KeyAkez = r["wpag_key_akez"] as int? ?? 0, EkBrutto = _Dezimal(r, "wpag_ek_brutto"),
                        EkNetto = _Dezimal(r, "wpag_ek_netto"), VkAkt = _Dezimal(r, "wpag_vk_akt")
                    });
                }));
        }

        /// <summary>Liest Zeilen, die nach Position sortiert sind: gehoert eine Zeile nicht zur letzten Position, beginnt eine neue.</summary>
        private static void _LiesPositionen(IDataReader leser, ObservableCollection<AnbPosition> positionen, Func<IDataRecord, AnbPosition> neuePosition,
                                            Func<AnbPosition, IDataRecord, bool> gehoertZu, Action<AnbPosition, IDataRecord> uebernimmGroesse)
        {
            // For example, rows A1, A2, B1, A3 give three positions: A with 2 sizes, B, and A
            // again. That is why every query sorts the rows of one position together.
            AnbPosition position = null;
            while (leser.Read())
            {
                if (position == null || !gehoertZu(position, leser))
                {
                    position = neuePosition(leser);
                    // The position is added before its first size, so every listed position has at
                    // least one size once its row is processed.
                    positionen.Add(position);
                }
                uebernimmGroesse(position, leser);
                // Totals are recomputed after every row, so they are current after the last size
                // without a final pass.
                position.BerechneSummen();
            }
        }

        private Dictionary<string, object> _Parameter(ServerParameter serverParameter)
        {
            // Each call builds a fresh parameter list after the server parameters have been
            // checked and stored.
            _PruefeServerParameter(serverParameter);
            _ServerParameter = serverParameter;
            return _ErstelleParameterliste();
        }

        private static int _Int(IDataRecord datensatz, string spalte)
        {
            var wert = datensatz[spalte];
            // DBNull reads as 0. Convert.ToInt32 accepts other numeric column types and throws
            // OverflowException for values outside the int range.
            return wert == DBNull.Value ? 0 : Convert.ToInt32(wert);
        }

        private static decimal _Dezimal(IDataRecord datensatz, string spalte)
        {
            var wert = datensatz[spalte];
            // NULL amounts read as 0, so a missing price cannot be told apart from a zero price.
            return wert == DBNull.Value ? 0 : Convert.ToDecimal(wert);
        }
    }
}
