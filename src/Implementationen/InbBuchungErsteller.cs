/*
 * Turns one imported InbPosition into a booking object whose concrete type depends on the import
 * type and, for Mde imports, on the position type. ErstelleBuchungFuer first rejects incomplete
 * positions with null and then dispatches. Ipos and Aca imports become a receipt-position booking
 * that copies the position field by field. Mde imports become a sale, an article return or a
 * furniture return, and return positions are classified as furniture by their pos_ref and key_aaus
 * values. Unknown import types and unsupported position types raise ArgumentOutOfRangeException;
 * no state is kept between calls.
 */
using System;
using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>
    ///     Erstellt eine passende Buchung passend zu einer Inb-Position
    /// </summary>
    public class InbBuchungErsteller : IInbBuchungErsteller
    {
        /// <summary>
        /// Returns null for an incomplete position, so callers must handle a missing booking as
        /// well as the exception for unknown types.
        /// </summary>
        public IBuchung ErstelleBuchungFuer(ServerParameter serverParameter,
                                            InbPosition inbPosition)
        {
            if (_PositionIstUnvollstaendig(inbPosition))
            {
                return null;
            }

            // ImportTyp is cast to the enum without a range check; a value outside the listed
            // members reaches the default branch and throws.
            switch ((InbImportTyp)inbPosition.ImportTyp)
            {
                case InbImportTyp.Ipos:
                case InbImportTyp.Aca:
                    return _ErstelleBuchungFuerKasse(serverParameter, inbPosition);
                case InbImportTyp.Mde:
                    return _ErstelleBuchungFuerMde(serverParameter, inbPosition);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private IBuchung _ErstelleBuchungFuerKasse(ServerParameter serverParameter,
                                           InbPosition inbPosition)
        {
            // Copies the receipt position unchanged except for a few normalisations: a missing
            // VkSoll or Gesamt becomes 0, an empty Reklamationsgrund becomes null, and
            // PraemienBerechnet is always set to true.
            return new BuchungKassenBonPositionen
                   {
                       Parameter = serverParameter,
                       KeyFili = inbPosition.kabp_key_fili,
                       Kasse = inbPosition.kabp_kasse,
                       KeyKast = inbPosition.kabp_key_kast,
                       BonNr = inbPosition.kabp_bonnr,
                       BonPos = inbPosition.kabp_bonpos,
                       KeyPers = inbPosition.kabp_key_pers,
                       Bezeichnung = inbPosition.kabp_bezeichnung,
                       PosArt = inbPosition.kabp_posart,
                       Warengrp = inbPosition.kabp_warengrp,
                       ArtikelNr = inbPosition.kabp_anr,
                       KeyAgru = inbPosition.kabp_key_agru,
                       KeyAaus = inbPosition.kabp_key_aaus,
                       PosRef = inbPosition.kabp_pos_ref,
                       Groesse = inbPosition.kabp_groesse,
                       Menge = inbPosition.kabp_menge,
                       VkSoll = inbPosition.kabp_vk_soll ?? 0,
                       VkAkt = inbPosition.kabp_vk_akt,
                       Rabatt = inbPosition.kabp_rabatt,
                       MwSt = inbPosition.kabp_mwst,
                       Gesamt = inbPosition.kabp_gesamt ?? 0,
                       Reduzierungsgrund = inbPosition.kabp_redgru,
                       Reklamationsgrund =
                           string.IsNullOrEmpty(inbPosition.kabp_reklgru) ? null : inbPosition.kabp_reklgru,
                       Set = inbPosition.kabp_set,
                       Eingabe = inbPosition.kabp_eingabe,
                       Status = inbPosition.kabp_status,
                       Fehler = inbPosition.kabp_fehler,
                       RabattBetrag = inbPosition.kabp_rabatt_betrag,
                       MwStBetrag = inbPosition.kabp_mwst_betrag,
                       DatumBis = inbPosition.kabp_datumbis,
                       Memo1 = inbPosition.kabp_memo1,
                       Memo2 = inbPosition.kabp_memo2,
                       Editdat = inbPosition.kabp_editdat,
                       VkAktHauswaer = inbPosition.kabp_vkakt_hauswaer,
                       VkSollHauswaer = inbPosition.kabp_vksoll_hauswaer,
                       Referenz = inbPosition.Referenz,
                       AwalKeyFili = inbPosition.kabp_awal_key_fili,
                       AwalKasse = inbPosition.kabp_awal_kasse,
                       AwalKeyKast = inbPosition.kabp_awal_key_kast,
                       AwalBonNr = inbPosition.kabp_awal_bonnr,
                       AwalBonPos = inbPosition.kabp_awal_bonpos,
                       AgruPraemienWert = inbPosition.kabp_agru_prwert,
                       AgruPraemien = inbPosition.kabp_agru_prae,
                       PraemienBerechnet = true,
                       VkIst = inbPosition.kabp_vk_ist,
                       VkIstHauswaer = inbPosition.kabp_vkist_hauswaer,
                       Rundung = inbPosition.kabp_rundung,
                       RundungMwst = inbPosition.kabp_rundung_mwst,
                       VkIstGesamt = inbPosition.kabp_vkist_gesamt,
                       MwstGesamt = inbPosition.kabp_mwst_gesamt,
                       VkVkSoll = inbPosition.kabp_vk_vksoll,
                       Direktbuchung = inbPosition.kabp_direktbuchung,
                       Zugabe = inbPosition.kabp_zugabe,
                       TbstWas = inbPosition.kabp_tbst_was,
                       TbstWo = inbPosition.kabp_tbst_wo,
                       HatErsatz = inbPosition.kabp_hat_ersatz,
                       Retourennummer = inbPosition.kabp_retourennummer,
                   };
        }

        private IBuchung _ErstelleBuchungFuerMde(ServerParameter serverParameter,
                                                      InbPosition inbPosition)
        {
            // A missing position type gives null instead of an exception, unlike an unsupported
            // type further down.
            if (inbPosition?.kabp_posart == null)
            {
                return null;
            }

            switch ((BonPositionsarten)inbPosition.kabp_posart.Value)
            {
                case BonPositionsarten.Verkauf:
                case BonPositionsarten.VerkaufAuswahl:
                    return _ErstelleVerkaufFuerMde(serverParameter, inbPosition);
                case BonPositionsarten.Ruecknahme:
                case BonPositionsarten.RuecknahmeAuawahl:
                    return _ErstelleRuecknahmeFuerMde(serverParameter, inbPosition);
                // Auswahl and Reklamation are listed explicitly but share the default branch, so
                // they throw like any unknown position type.
                case BonPositionsarten.Auswahl:
                case BonPositionsarten.Reklamation:
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private IBuchung _ErstelleVerkaufFuerMde(ServerParameter serverParameter,
                                                 InbPosition inbPosition)
        {
            // The Value reads on key_agru, key_aaus, pos_ref and menge rely on
            // _PositionIstUnvollstaendig having rejected null values in ErstelleBuchungFuer.
            // Called without that check, they would throw InvalidOperationException. VkAkt takes
            // the target price vk_soll, defaulting to 0, and VkIst takes vk_akt. Waehrung is left
            // empty and KeyKund defaults to 0.
            return new BuchungVerkauf
            {
                Parameter = serverParameter,
                KeyAgru = inbPosition.kabp_key_agru.Value,
                KeyAaus = inbPosition.kabp_key_aaus.Value,
                KeyFili = inbPosition.kabp_key_fili,
                PosRef = inbPosition.kabp_pos_ref.Value,
                Menge = inbPosition.kabp_menge.Value,
                VkAkt = inbPosition.kabp_vk_soll ?? 0,
                VkIst = inbPosition.kabp_vk_akt,
                BuchDatum = inbPosition.kabp_editdat,
                KeyPers = inbPosition.kabp_key_pers,
                KeyKund = inbPosition.KeyKund ?? 0,
                RedGru = inbPosition.kabp_redgru,
                Editor = serverParameter.Editor,
                Waehrung = string.Empty,
                Referenz = inbPosition.Referenz
            };
        }

        private IBuchung _ErstelleRuecknahmeFuerMde(ServerParameter serverParameter,
                                                         InbPosition inbPosition)
        {
            // Furniture returns go to a separate booking type; every other return becomes a
            // BuchungRuecknahme.
            return _PositionIstFurnitur(inbPosition) ? _ErstelleRuecknahmeFurniturFuerMde(serverParameter, inbPosition) : _ErstelleRuecknahmeArtikelFuerMde(serverParameter, inbPosition);
        }

        private IBuchung _ErstelleRuecknahmeFurniturFuerMde(ServerParameter serverParameter,
                                                            InbPosition inbPosition)
        {
            // Furniture returns are written as a furniture sale with the quantity negated, e.g.
            // kabp_menge 2 becomes Menge -2 and -3 becomes 3. Unlike the article bookings, the
            // nullable keys are passed on without Value. The receipt fields Kasse, KeyKast, BonNr
            // and BonPos are carried over.
            return new GlobaleDefinitionen.Buchungen.BuchungVerkaufFurnituren
                   {
                        Parameter = serverParameter,
                        KeyAgru = inbPosition.kabp_key_agru,
                        KeyFili = inbPosition.kabp_key_fili,
                        Menge = inbPosition.kabp_menge*-1,
                        VkAkt = inbPosition.kabp_vk_soll ?? 0,
                        VkIst = inbPosition.kabp_vk_akt,
                        Wetter = string.Empty,
                        Buchungsdatum = inbPosition.kabp_editdat,
                        KeyPers = inbPosition.kabp_key_pers,
                        KeyKund = inbPosition.KeyKund ?? 0,
                        Referenz = inbPosition.Referenz,
                        Reduzierungsgrund = inbPosition.kabp_redgru,
                        Kasse = inbPosition.kabp_kasse,
                        KeyKast = inbPosition.kabp_key_kast,
                        BonNr = inbPosition.kabp_bonnr,
                        BonPos = inbPosition.kabp_bonpos,
                        AgruPraemienWert = inbPosition.kabp_agru_prwert,
                        AgruPraemien = inbPosition.kabp_agru_prae,
                        PraemienStatus = true
                   };
        }

        private IBuchung _ErstelleRuecknahmeArtikelFuerMde(ServerParameter serverParameter,
                                                           InbPosition inbPosition)
        {
            // Same field mapping as the Mde sale, including the Value reads that depend on the
            // completeness check; only the booking type differs.
            return new BuchungRuecknahme
                   {
                       Parameter = serverParameter,
                       KeyAgru = inbPosition.kabp_key_agru.Value,
                       KeyAaus = inbPosition.kabp_key_aaus.Value,
                       KeyFili = inbPosition.kabp_key_fili,
                       PosRef = inbPosition.kabp_pos_ref.Value,
                       Menge = inbPosition.kabp_menge.Value,
                       VkAkt = inbPosition.kabp_vk_soll ?? 0,
                       VkIst = inbPosition.kabp_vk_akt,
                       BuchDatum = inbPosition.kabp_editdat,
                       KeyPers = inbPosition.kabp_key_pers,
                       KeyKund = inbPosition.KeyKund ?? 0,
                       RedGru = inbPosition.kabp_redgru,
                       Editor = serverParameter.Editor,
                       Waehrung = string.Empty,
                       Referenz = inbPosition.Referenz
                   };
        }

        private bool _PositionIstFurnitur(InbPosition inbPosition)
        {
            // Both values must equal 255; for example, pos_ref 255 with key_aaus 3 is treated as
            // an article return.
            return inbPosition.kabp_pos_ref == 255 && inbPosition.kabp_key_aaus == 255;
        }

        private bool _PositionIstUnvollstaendig(InbPosition inbPosition)
        {
            // A position counts as incomplete in these cases: it is null; key_agru, key_aaus or
            // pos_ref is null or not positive; key_fili is not positive; or menge is null or zero.
            // Negative quantities pass, so menge -1 yields a booking.
            if (inbPosition == null
                || inbPosition.kabp_key_agru == null || inbPosition.kabp_key_agru <= 0
                || inbPosition.kabp_key_aaus == null || inbPosition.kabp_key_aaus <= 0
                || inbPosition.kabp_key_fili <= 0
                || inbPosition.kabp_pos_ref == null || inbPosition.kabp_pos_ref <= 0
                || inbPosition.kabp_menge == null || inbPosition.kabp_menge == 0)
            {
                return true;
            }

            return false;
        }
    }
}
