/*
 * Applies a mixed list of bookings through one data access: the one set by
 * InitialisiereVerarbeiter, or one created on the first call and kept. Each booking is dispatched
 * by its runtime type. Receipt positions, sales, returns and trimmings all end in the same stock
 * update, which inserts the stock row when none exists. Distributions mark goods-receipt
 * positions. Problems are added to the caller's FehlerObjekt and the loop goes on, while
 * exceptions from the database are not caught here.
 */
using System;
using System.Collections.Generic;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Buchungen;

namespace ElvoNex.Implementationen.Buchungen
{
    /// <summary>
    ///     Fuehrt Kassen-, MDE- und Verteilungsbuchungen aus, im Datenzugriff, mit dem er initialisiert ist (der Transaktion des Aufrufers):
    ///     eine Kassenbonposition schreibt kabp und bucht einen Artikel aus dem Bestand (abes) der Filiale ab, ein Verkauf bucht
    ///     ab, eine Ruecknahme zu, Furnituren auf Ausfuehrung und Groesse 255.
    /// </summary>
    public class Buchungsverarbeiter : IBuchungsverarbeiter
    {
        /// <summary>
        /// Used as both execution key and size reference for trimmings.
        /// </summary>
        private const byte _OhneAusfuehrung = 255;

        /// <summary>
        /// Lowers stock and raises the sold quantity by the same amount; with a negative quantity
        /// both move the other way.
        /// </summary>
        private const string _SqlAbgang = @"
UPDATE dbo.abes SET abes_m_bestand = abes_m_bestand - @Menge, abes_m_verkauft = abes_m_verkauft + @Menge, abes_editdat = now()
 WHERE abes_mandant = @Mandant AND abes_key_fili = @KeyFili AND abes_key_agru = @KeyAgru AND abes_key_aaus = @KeyAaus AND abes_pos_ref = @PosRef";

        /// <summary>
        /// Starts a missing stock row at minus the quantity: a sale of 2 gives stock -2 and sold 2.
        /// </summary>
        private const string _SqlAbgangNeu = @"
INSERT INTO dbo.abes (abes_mandant, abes_key_fili, abes_key_agru, abes_key_aaus, abes_pos_ref, abes_m_bestand, abes_m_verkauft, abes_editdat)
VALUES (@Mandant, @KeyFili, @KeyAgru, @KeyAaus, @PosRef, -@Menge, @Menge, now())";

        /// <summary>
        /// The NOT wpag_verteilt condition makes a second distribution of the same position change
        /// no row.
        /// </summary>
        private const string _SqlVerteilung = @"
UPDATE dbo.wpag SET wpag_key_vert = @KeyVert, wpag_verteilt = true
 WHERE wpag_mandant = @Mandant AND wpag_key_wkop = @KeyWkop AND wpag_key_wpar = @KeyWpar AND wpag_key_wpag = @KeyWpag AND NOT wpag_verteilt";

        /// <summary>
        /// Shared by all bookings of a call; once set, later calls reuse it instead of creating a
        /// new data access.
        /// </summary>
        private IDbZugriff _DbZugriff;

        public void InitialisiereVerarbeiter(IDbZugriff dbZugriff)
        {
            _DbZugriff = dbZugriff;
        }

        public void Buche(IList<IBuchung> buchungen, FehlerObjekt fehler)
        {
            if (buchungen == null) throw new ArgumentNullException(nameof(buchungen));
            if (fehler == null) throw new ArgumentNullException(nameof(fehler));
            var dbZugriff = _DbZugriff ?? (_DbZugriff = DatenzugriffFabrik.ErzeugeDbZugriff());
            foreach (var buchung in buchungen)
            {
                switch (buchung)
                {
                    case BuchungKassenBonPositionen position:
                        _BucheKassenBonPosition(dbZugriff, position);
                        break;
                    case BuchungVerkauf verkauf:
                        _BucheAbgang(dbZugriff, verkauf.Parameter, verkauf.KeyFili, verkauf.KeyAgru, verkauf.KeyAaus, verkauf.PosRef, verkauf.Menge);
                        break;
                    case BuchungRuecknahme ruecknahme:
                        // The quantity is negated, so a return of 1 raises stock by 1 and lowers
                        // sold by 1.
                        _BucheAbgang(dbZugriff, ruecknahme.Parameter, ruecknahme.KeyFili, ruecknahme.KeyAgru, ruecknahme.KeyAaus, ruecknahme.PosRef, -ruecknahme.Menge);
                        break;
                    // Trimmings without KeyAgru match no case here and go on to the later cases; a
                    // null Menge books 0.
                    case BuchungVerkaufFurnituren furnituren when furnituren.KeyAgru.HasValue:
                        _BucheAbgang(dbZugriff, furnituren.Parameter, furnituren.KeyFili, furnituren.KeyAgru.Value, _OhneAusfuehrung, _OhneAusfuehrung, furnituren.Menge ?? 0);
                        break;
                    case BuchungVerteilung verteilung:
                        _BucheVerteilung(dbZugriff, verteilung, fehler);
                        break;
                    // A null entry matches none of the type patterns and is reported here instead
                    // of by type name.
                    case null:
                        fehler.Add("Die Position ist unvollstaendig und kann nicht gebucht werden.");
                        break;
                    default:
                        fehler.Add("Die Buchung " + buchung.GetType().Name + " kann nicht ausgefuehrt werden.");
                        break;
                }
            }
        }

        /// <summary>Die Wareneingangspositionen bekommen ihren Verteilschluessel und sind verteilt; eine schon verteilte wird nicht noch einmal verteilt.</summary>
        private static void _BucheVerteilung(IDbZugriff dbZugriff, BuchungVerteilung verteilung, FehlerObjekt fehler)
        {
            foreach (var position in verteilung.Positionen)
            {
                var parameter = new Dictionary<string, object>
                {
                    { "@Mandant", verteilung.Parameter.Mandant }, { "@KeyWkop", position.KeyWkop }, { "@KeyWpar", position.KeyWpar },
                    { "@KeyWpag", position.KeyWpag }, { "@KeyVert", position.KeyVert }
                };
                // A position already distributed or missing only adds an error; the remaining
                // positions are still processed.
                if (dbZugriff.FuehreBefehlAus(_SqlVerteilung, parameter) == 0)
                {
                    fehler.Add("Die Wareneingangsposition " + position.KeyWpag + " ist schon verteilt oder nicht vorhanden.");
                }
            }
        }

        private static void _BucheKassenBonPosition(IDbZugriff dbZugriff, BuchungKassenBonPositionen b)
        {
            // A new mapper per position, bound to the same data access, so the receipt row is
            // written in the caller's transaction.
            var mapper = new KabpMapper();
            mapper.InitialisiereMapper(dbZugriff);
            mapper.Speichere(b.Parameter, new Kabp
            {
                Status = ElementStatus.Neu,
                kabp_mandant = b.Parameter.Mandant,
                kabp_key_fili = b.KeyFili, kabp_kasse = b.Kasse, kabp_key_kast = b.KeyKast, kabp_bonnr = b.BonNr, kabp_bonpos = b.BonPos,
                kabp_key_pers = b.KeyPers, kabp_bezeichnung = b.Bezeichnung, kabp_posart = b.PosArt, kabp_warengrp = b.Warengrp,
                kabp_anr = b.ArtikelNr, kabp_key_agru = b.KeyAgru, kabp_key_aaus = b.KeyAaus, kabp_pos_ref = b.PosRef, kabp_groesse = b.Groesse,
                kabp_menge = b.Menge, kabp_vk_soll = b.VkSoll, kabp_vk_akt = b.VkAkt, kabp_rabatt = b.Rabatt, kabp_mwst = b.MwSt,
                kabp_gesamt = b.Gesamt, kabp_redgru = b.Reduzierungsgrund, kabp_reklgru = b.Reklamationsgrund, kabp_set = b.Set,
                kabp_eingabe = b.Eingabe, kabp_status = b.Status, kabp_fehler = b.Fehler, kabp_rabatt_betrag = b.RabattBetrag,
                kabp_mwst_betrag = b.MwStBetrag, kabp_datumbis = b.DatumBis, kabp_memo1 = b.Memo1, kabp_memo2 = b.Memo2,
                kabp_editdat = b.Editdat, kabp_editor = b.Parameter.Editor, kabp_vkakt_hauswaer = b.VkAktHauswaer,
                kabp_vksoll_hauswaer = b.VkSollHauswaer, kabp_awal_key_fili = b.AwalKeyFili, kabp_awal_kasse = b.AwalKasse,
                kabp_awal_key_kast = b.AwalKeyKast, kabp_awal_bonnr = b.AwalBonNr, kabp_awal_bonpos = b.AwalBonPos,
                kabp_agru_prwert = b.AgruPraemienWert, kabp_agru_prae = b.AgruPraemien, kabp_vk_ist = b.VkIst,
                kabp_vkist_hauswaer = b.VkIstHauswaer, kabp_rundung = b.Rundung, kabp_rundung_mwst = b.RundungMwst,
                kabp_vkist_gesamt = b.VkIstGesamt, kabp_mwst_gesamt = b.MwstGesamt, kabp_vk_vksoll = b.VkVkSoll,
                kabp_direktbuchung = b.Direktbuchung, kabp_zugabe = b.Zugabe, kabp_tbst_was = b.TbstWas, kabp_tbst_wo = b.TbstWo,
                kabp_hat_ersatz = b.HatErsatz, kabp_retourennummer = b.Retourennummer
            });
            // Stock is only booked when article group, execution and size reference are all given;
            // a null quantity books 0.
            if (b.KeyAgru.HasValue && b.KeyAaus.HasValue && b.PosRef.HasValue)
            {
                _BucheAbgang(dbZugriff, b.Parameter, b.KeyFili, b.KeyAgru.Value, b.KeyAaus.Value, b.PosRef.Value, b.Menge ?? 0);
            }
        }

        private static void _BucheAbgang(IDbZugriff dbZugriff, ServerParameter serverParameter, int keyFili, int keyAgru, byte keyAaus, byte posRef, decimal menge)
        {
            var parameter = new Dictionary<string, object>
            {
                { "@Mandant", serverParameter.Mandant }, { "@KeyFili", keyFili }, { "@KeyAgru", keyAgru },
                { "@KeyAaus", (short)keyAaus }, { "@PosRef", (short)posRef }, { "@Menge", menge }
            };
            // Zero updated rows means no stock row exists yet, so it is inserted.
            if (dbZugriff.FuehreBefehlAus(_SqlAbgang, parameter) == 0)
            {
                dbZugriff.FuehreBefehlAus(_SqlAbgangNeu, parameter);
            }
        }
    }
}
