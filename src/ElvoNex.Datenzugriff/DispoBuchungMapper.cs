/*
 * Books disposition changes as direct SQL on bpar, bpag and abes through one IDbZugriff. For a
 * plus booking, the caller gets the running number from ErmittleOderErstelleAuftragsartikel and
 * passes it to BucheDispoPlusPosition for each position; that call changes bpag and then abes
 * through AendereDispoMenge. A minus booking changes abes only when the bpag row was reduced. Each
 * statement runs on its own, so the steps are atomic only if the IDbZugriff has an open
 * transaction, for example from DbSession.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Dispo plus: Auftragsartikel bpar (bestnr, lfd_nr) suchen oder anlegen, bpag-Menge je Filiale/Groesse erhoehen oder die Zeile
    /// anlegen, abes_m_dispo erhoehen. Dispo minus: bpag-Menge der abgeglichenen Position (bestnr, lfd_nr, Filiale, Groesse) senken
    /// und abes_m_dispo senken.
    /// </summary>
    public class DispoBuchungMapper : IDispoBuchungMapper
    {
        /// <summary>
        /// With several matching rows, the lowest bpar_lfd_nr wins.
        /// </summary>
        private const string _SqlAuftragsartikel = @"
SELECT bpar_lfd_nr FROM dbo.bpar
 WHERE bpar_mandant = @Mandant AND bpar_bestnr = @Bestnr AND bpar_key_agru = @KeyAgru AND bpar_key_aaus = @KeyAaus
 ORDER BY bpar_lfd_nr LIMIT 1";

        /// <summary>
        /// The next number is the highest for Mandant and Bestnr plus 1: existing 1, 2 and 4 give
        /// 5, and none gives 1. RETURNING delivers it to HoleSkalar.
        /// </summary>
        private const string _SqlNeuerAuftragsartikel = @"
INSERT INTO dbo.bpar (bpar_mandant, bpar_bestnr, bpar_lfd_nr, bpar_key_agru, bpar_key_aaus, bpar_liefzeit)
SELECT @Mandant, @Bestnr, COALESCE(MAX(bpar_lfd_nr), 0) + 1, @KeyAgru, @KeyAaus, @Liefzeit
  FROM dbo.bpar WHERE bpar_mandant = @Mandant AND bpar_bestnr = @Bestnr
RETURNING bpar_lfd_nr";

        private const string _SqlDispoPlusAendern = @"
UPDATE dbo.bpag
   SET bpag_menge = bpag_menge + @Menge, bpag_ek = @Ek, bpag_ek_brutto = @EkBrutto, bpag_ek_kosten = @EkKosten,
       bpag_ek_lief = @EkLief, bpag_kurs = @Kurs, bpag_waer = @Waer, bpag_vk_soll_brutto = @VkSollBrutto,
       bpag_key_akez = COALESCE(@KeyAkez, bpag_key_akez), bpag_key_prak = COALESCE(@KeyPrak, bpag_key_prak)
 WHERE bpag_mandant = @Mandant AND bpag_bestnr = @Bestnr AND bpag_lfd_nr = @LfdNr AND bpag_key_fili = @KeyFili AND bpag_pos_ref = @PosRef";

        /// <summary>
        /// A new row starts with bpag_eing_menge 0.
        /// </summary>
        private const string _SqlDispoPlusNeu = @"
INSERT INTO dbo.bpag (bpag_mandant, bpag_bestnr, bpag_lfd_nr, bpag_key_fili, bpag_pos_ref, bpag_key_agru, bpag_key_aaus,
                      bpag_menge, bpag_eing_menge, bpag_ek, bpag_ek_brutto, bpag_ek_kosten, bpag_ek_lief, bpag_kurs, bpag_waer,
                      bpag_vk_soll_brutto, bpag_key_akez, bpag_key_prak)
VALUES (@Mandant, @Bestnr, @LfdNr, @KeyFili, @PosRef, @KeyAgru, @KeyAaus,
        @Menge, 0, @Ek, @EkBrutto, @EkKosten, @EkLief, @Kurs, @Waer, @VkSollBrutto, @KeyAkez, @KeyPrak)";

        /// <summary>
        /// Only reduces while the part not yet received (NULL counted as 0) covers the amount. With
        /// menge 10, eing 7 and a request of 4, the remainder 3 is below 4, so no row changes.
        /// </summary>
        private const string _SqlDispoMinus = @"
UPDATE dbo.bpag
   SET bpag_menge = bpag_menge - @Menge
 WHERE bpag_mandant = @Mandant AND bpag_bestnr = @Bestnr AND bpag_lfd_nr = @LfdNr AND bpag_key_fili = @KeyFili
   AND bpag_pos_ref = @PosRef AND bpag_key_agru = @KeyAgru AND bpag_key_aaus = @KeyAaus
   AND bpag_menge - COALESCE(bpag_eing_menge, 0) >= @Menge";

        private const string _SqlDispoMengeAendern = @"
UPDATE dbo.abes SET abes_m_dispo = COALESCE(abes_m_dispo, 0) + @Menge, abes_editdat = @Jetzt
 WHERE abes_mandant = @Mandant AND abes_key_fili = @KeyFili AND abes_key_agru = @KeyAgru AND abes_key_aaus = @KeyAaus AND abes_pos_ref = @PosRef";

        /// <summary>
        /// Also used for negative amounts, in which case the new row starts below zero.
        /// </summary>
        private const string _SqlDispoMengeNeu = @"
INSERT INTO dbo.abes (abes_mandant, abes_key_fili, abes_key_agru, abes_key_aaus, abes_pos_ref, abes_m_dispo, abes_min_best, abes_max_best, abes_editdat)
VALUES (@Mandant, @KeyFili, @KeyAgru, @KeyAaus, @PosRef, @Menge, 0, 0, @Jetzt)";

        private IDbZugriff _DbZugriff;

        public DispoBuchungMapper()
        {
        }

        public DispoBuchungMapper(IDbZugriff dbZugriff)
        {
            _DbZugriff = dbZugriff;
        }

        /// <summary>
        /// Created once from DatenzugriffFabrik on first use when none was passed in.
        /// </summary>
        protected IDbZugriff DbZugriff
        {
            get { return _DbZugriff ?? (_DbZugriff = DatenzugriffFabrik.ErzeugeDbZugriff()); }
        }

        public void InitialisiereMapper(IDbZugriff dbZugriff)
        {
            _DbZugriff = dbZugriff;
        }

        public Bkop HoleAuftrag(ServerParameter serverParameter, int bestellnummer)
        {
            // The mapper shares this IDbZugriff, so within a transaction it reads on the same
            // connection.
            var mapper = new BkopMapper(DbZugriff);
            return mapper.HoleAlleFuerFilter(serverParameter, new List<Filterkriterium>
            {
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "bkop_mandant", serverParameter.Mandant),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "bkop_bestnr", bestellnummer)
            }).FirstOrDefault();
        }

        public short ErmittleOderErstelleAuftragsartikel(ServerParameter serverParameter, IBuchungDispoPlus buchung)
        {
            var parameter = new Dictionary<string, object>
            {
                { "@Mandant", serverParameter.Mandant }, { "@Bestnr", buchung.Bestellnummer },
                { "@KeyAgru", buchung.KeyAgru }, { "@KeyAaus", (short)buchung.KeyAaus }
            };
            // Null when no row exists, because HoleSkalar maps both no row and DBNull to null.
            var vorhanden = DbZugriff.HoleSkalar(_SqlAuftragsartikel, parameter);
            if (vorhanden != null)
            {
                return Convert.ToInt16(vorhanden);
            }
            // Only needed for the insert; a date before DatumsHelper.MinDateTime is stored as
            // NULL.
            parameter["@Liefzeit"] = buchung.Liefertermin < DatumsHelper.MinDateTime ? (object)DBNull.Value : buchung.Liefertermin;
            return Convert.ToInt16(DbZugriff.HoleSkalar(_SqlNeuerAuftragsartikel, parameter));
        }

        public void BucheDispoPlusPosition(ServerParameter serverParameter, IBuchungDispoPlus buchung, short laufendeNummer, BuchungDispoPlusPosition position)
        {
            var parameter = new Dictionary<string, object>
            {
                { "@Mandant", serverParameter.Mandant }, { "@Bestnr", buchung.Bestellnummer }, { "@LfdNr", laufendeNummer },
                { "@KeyFili", position.KeyFili }, { "@PosRef", (short)position.PosRef }, { "@KeyAgru", buchung.KeyAgru },
                { "@KeyAaus", (short)buchung.KeyAaus }, { "@Menge", (decimal)position.Menge }, { "@Ek", position.EkNetto },
                { "@EkBrutto", position.EkBrutto }, { "@EkKosten", position.EkKosten }, { "@EkLief", position.EkLief },
                { "@Kurs", position.Kurs }, { "@Waer", (object)buchung.Waehrung ?? DBNull.Value }, { "@VkSollBrutto", position.VkSollBrutto },
                { "@KeyAkez", (object)position.KeyAkez ?? DBNull.Value }, { "@KeyPrak", (object)position.KeyPrak ?? DBNull.Value }
            };
            // Updates first and inserts only when no row matched; both statements use the same
            // dictionary.
            if (DbZugriff.FuehreBefehlAus(_SqlDispoPlusAendern, parameter) == 0)
            {
                DbZugriff.FuehreBefehlAus(_SqlDispoPlusNeu, parameter);
            }
            // abes is adjusted for every position, whether bpag was updated or inserted.
            AendereDispoMenge(serverParameter, position.KeyFili, buchung.KeyAgru, buchung.KeyAaus, position.PosRef, position.Menge);
        }

        public int BucheDispoMinusPosition(ServerParameter serverParameter, IBuchungDispoMinus buchung, IBuchungDispoMinusPosition position)
        {
            // The return value is 0 when no row matched or the open quantity was too small.
            var geaendert = DbZugriff.FuehreBefehlAus(_SqlDispoMinus, new Dictionary<string, object>
            {
                { "@Mandant", serverParameter.Mandant }, { "@Bestnr", position.Bestellnummer }, { "@LfdNr", (short)position.LaufendeNummer },
                { "@KeyFili", buchung.KeyFili }, { "@PosRef", (short)position.PosRef }, { "@KeyAgru", buchung.KeyAgru },
                { "@KeyAaus", (short)buchung.KeyAaus }, { "@Menge", (decimal)position.Menge }
            });
            if (geaendert > 0)
            {
                // Only after a successful reduction, and by the negated amount.
                AendereDispoMenge(serverParameter, buchung.KeyFili, buchung.KeyAgru, buchung.KeyAaus, position.PosRef, -position.Menge);
            }
            return geaendert;
        }

        public void AendereDispoMenge(ServerParameter serverParameter, int keyFili, int keyAgru, byte keyAaus, byte posRef, decimal menge)
        {
            var parameter = new Dictionary<string, object>
            {
                { "@Mandant", serverParameter.Mandant }, { "@KeyFili", keyFili }, { "@KeyAgru", keyAgru },
                { "@KeyAaus", (short)keyAaus }, { "@PosRef", (short)posRef }, { "@Menge", menge }, { "@Jetzt", DatumsBereitsteller.Jetzt() }
            };
            // Updates first and inserts the abes row only when none matched.
            if (DbZugriff.FuehreBefehlAus(_SqlDispoMengeAendern, parameter) == 0)
            {
                DbZugriff.FuehreBefehlAus(_SqlDispoMengeNeu, parameter);
            }
        }
    }
}
