/*
 * Reads and updates the invoice heads of invoice control. The select-all statement joins each head
 * to its positions, their articles and variants, and the assigned goods receipts inside a derived
 * table. Filters inserted at PlatzhalterWhere can therefore test position, article, receipt and
 * cleaned order-number columns, while the outer SELECT DISTINCT returns each head only once.
 * SetzeAufErledigt marks one head as done by its two keys. SetzeZurueck clears the done flag on
 * every head that matches a filter list and does nothing when that list converts to an empty
 * condition.
 */
using System;
using System.Collections.Generic;
using System.Data;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Die Rechnungskoepfe (ivok) der Rechnungskontrolle; gesucht wird auch nach ihren Positionen (ivop), deren Artikeln
    /// (agru, aaus) und den zugeordneten Wareneingaengen (wezi, wkop).
    /// </summary>
    public class InvRechnungskopfMapper : DatenMapper<InvRechnungskopf>, IInvRechnungskopfMapper
    {
        /// <summary>
        /// Addresses one head by its ivod and ivok keys; the statement has no Mandant condition.
        /// </summary>
        private const string _SqlSetzeAufErledigt = "UPDATE dbo.ivok SET ivok_erledigt = true WHERE ivok_key_ivod = @KeyIvod AND ivok_key_ivok = @KeyIvok";
        /// <summary>
        /// Ends with WHERE; SetzeZurueck appends the condition built by FilterWandler at run time.
        /// </summary>
        private const string _SqlSetzeZurueck = "UPDATE dbo.ivok SET ivok_erledigt = false WHERE ";

        protected override void _DefiniereGenerierteSqlStatements()
        {
            // Because every join is LEFT, a head with no positions still appears, with null
            // position columns; DISTINCT over the head columns folds the
            // one-row-per-position-and-receipt result back to one row per head. regexp_replace
            // with 'g' strips every non-alphanumeric character before upper-casing, so 'ab-12/3'
            // becomes 'AB123'.
            _SqlSelectAlle = @"
SELECT DISTINCT ivok_key_ivod, ivok_key_ivok, ivok_key_lief, ivok_rechnungsnr, ivok_rechnungsdatum, ivok_betrag, ivok_rabatt, ivok_erledigt, ivok_status
  FROM (SELECT ivok.*, ivop.ivop_key_agru, ivop.ivop_bestellnummer, ivop.ivop_lieferschein_nr, ivop.ivop_auftragsnummer,
               agru.agru_libez, agru.agru_key_saison, wkop.wkop_lieferschein_lief, wkop.wkop_eingangsdatum,
               upper(regexp_replace(aaus.aaus_ordernr, '[^A-Za-z0-9]', '', 'g')) AS aaus_ordernr_bereinigt,
               upper(regexp_replace(aaus.aaus_lianr, '[^A-Za-z0-9]', '', 'g')) AS aaus_lianr_bereinigt
          FROM dbo.ivok ivok
          LEFT JOIN dbo.ivop ivop ON ivop.ivop_key_ivod = ivok.ivok_key_ivod AND ivop.ivop_key_ivok = ivok.ivok_key_ivok
          LEFT JOIN dbo.agru agru ON agru.agru_mandant = @Mandant AND agru.agru_key_agru = ivop.ivop_key_agru
          LEFT JOIN dbo.aaus aaus ON aaus.aaus_mandant = @Mandant AND aaus.aaus_key_agru = ivop.ivop_key_agru AND aaus.aaus_key_aaus = ivop.ivop_key_aaus
          LEFT JOIN dbo.wezi wezi ON wezi.wezi_key_ivod = ivop.ivop_key_ivod AND wezi.wezi_key_ivok = ivop.ivop_key_ivok AND wezi.wezi_key_ivop = ivop.ivop_key_ivop
          LEFT JOIN dbo.wkop wkop ON wkop.wkop_key_wkop = wezi.wezi_key_wkop) rechnungen
 WHERE 1 = 1 " + PlatzhalterWhere + @"
 ORDER BY ivok_rechnungsdatum, ivok_key_ivod, ivok_key_ivok";
        }

        /// <summary>
        /// Reads only head columns; ivok_key_ivok is read as short, and ivok_status is read as
        /// short and then cast to Rechnungsstatus.
        /// </summary>
        public override InvRechnungskopf ErzeugeDatenObjektAus(IDataRecord datensatz)
        {
            return new InvRechnungskopf
            {
                IvokKeyIvod = _ErmittleWert<int>(datensatz, "ivok_key_ivod"),
                IvokKeyIvok = _ErmittleWert<short>(datensatz, "ivok_key_ivok"),
                IvokKeyLief = _ErmittleWert<int>(datensatz, "ivok_key_lief"),
                Rechnungsnummer = _ErmittleWert<string>(datensatz, "ivok_rechnungsnr"),
                Rechnungsdatum = _ErmittleWert<DateTime>(datensatz, "ivok_rechnungsdatum"),
                RechnungsBetrag = _ErmittleWert<decimal>(datensatz, "ivok_betrag"),
                Rabatt = _ErmittleWert<decimal>(datensatz, "ivok_rabatt"),
                Erledigt = _ErmittleWert<bool>(datensatz, "ivok_erledigt"),
                Rechnungsstatus = (Rechnungsstatus)_ErmittleWert<short>(datensatz, "ivok_status")
            };
        }

        public FehlerObjekt SetzeAufErledigt(ServerParameter serverParameter, int keyIvod, short keyIvok)
        {
            _PruefeServerParameter(serverParameter);
            // Stores the parameter on the mapper before DbZugriff runs the command.
            _ServerParameter = serverParameter;
            DbZugriff.FuehreBefehlAus(_SqlSetzeAufErledigt, new Dictionary<string, object> { { "@KeyIvod", keyIvod }, { "@KeyIvok", keyIvok } });
            return new FehlerObjekt();
        }

        public FehlerObjekt SetzeZurueck(ServerParameter serverParameter, IList<Filterkriterium> filterkriterien)
        {
            _PruefeServerParameter(serverParameter);
            _ServerParameter = serverParameter;
            // The same FilterWandler instance produces both the condition text and its Parameter
            // dictionary, so the parameter names in the SQL and in the dictionary match.
            var wandler = new FilterWandler();
            var bedingung = wandler.Wandle(filterkriterien);
            // Returns early on an empty condition, because appending nothing to _SqlSetzeZurueck
            // would leave a statement that ends in WHERE.
            if (bedingung.Length == 0)
            {
                return new FehlerObjekt();
            }
            DbZugriff.FuehreBefehlAus(_SqlSetzeZurueck + bedingung, wandler.Parameter);
            return new FehlerObjekt();
        }
    }
}
