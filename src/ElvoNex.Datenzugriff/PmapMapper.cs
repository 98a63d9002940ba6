/*
 * Manages the positions of price module actions: it reads them ordered by action and position,
 * finds the highest position key of an action, and copies all positions of one action to another.
 * Deletion adds the action key to the base delete parameters, since a position key repeats across
 * actions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using GlobaleDefinitionen;
using Npgsql;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Die Positionen der Preismodul-Aktionen (dbo.pmap). pmap_key_pmap zaehlt je Aktion: eine Position ist durch
    /// Mandant, Aktion und pmap_key_pmap bestimmt.
    /// </summary>
    public class PmapMapper : DatenMapper<Pmap>, IPmapMapper
    {
        /// <summary>
        /// Copies every row of the source action, deleted ones included, with their position keys
        /// unchanged. Because pmap_key_pmap counts per action, the keys stay valid under the target
        /// action.
        /// </summary>
        private const string _SqlKopiere = @"
INSERT INTO dbo.pmap (pmap_mandant, pmap_key_pmak, pmap_key_pmap, pmap_key_agru, pmap_key_aaus, pmap_pos_ref, pmap_key_fili,
                      pmap_vk_neu, pmap_kalkulation_neu, pmap_reduziert, pmap_editor, pmap_editdat, pmap_deldat, pmap_deleditor)
SELECT pmap_mandant, @KeyPmak, pmap_key_pmap, pmap_key_agru, pmap_key_aaus, pmap_pos_ref, pmap_key_fili,
       pmap_vk_neu, pmap_kalkulation_neu, pmap_reduziert, pmap_editor, pmap_editdat, pmap_deldat, pmap_deleditor
  FROM dbo.pmap
 WHERE pmap_mandant = @Mandant AND pmap_key_pmak = @KeyPmakKopieVon";

        /// <summary>
        /// Returns 0 when the action has no positions, so the next key can be computed as this
        /// value plus one.
        /// </summary>
        public int ErmittleMaxKeyPmap(ServerParameter serverParameter, Pmak aktion)
        {
            _PruefeServerParameter(serverParameter);
            return Convert.ToInt32(DbZugriff.HoleSkalar(
                "SELECT COALESCE(MAX(pmap_key_pmap), 0) FROM dbo.pmap WHERE pmap_mandant = @Mandant AND pmap_key_pmak = @KeyPmak",
                new Dictionary<string, object> { { "@Mandant", serverParameter.Mandant }, { "@KeyPmak", aktion.pmak_key_pmak } }));
        }

        public FehlerObjekt KopierePositionen(ServerParameter serverParameter, int keyPmakKopieVon, int keyPmak)
        {
            _PruefeServerParameter(serverParameter);
            DbZugriff.FuehreBefehlAus(_SqlKopiere, new Dictionary<string, object>
            {
                { "@Mandant", serverParameter.Mandant }, { "@KeyPmak", keyPmak }, { "@KeyPmakKopieVon", keyPmakKopieVon }
            });
            return new FehlerObjekt();
        }

        protected override void _DefiniereGenerierteSqlStatements()
        {
            _SqlSelectAlle = "SELECT * FROM dbo.pmap WHERE pmap_mandant = @Mandant " + PlatzhalterWhere + " ORDER BY pmap_key_pmak, pmap_key_pmap";
        }

        protected override IDataParameter[] _ErstelleParameterListeFuerLoeschung(Pmap element)
        {
            return base._ErstelleParameterListeFuerLoeschung(element)
                .Concat(new[] { (IDataParameter)new NpgsqlParameter("@pmap_key_pmak", element.pmap_key_pmak) })
                .ToArray();
        }
    }
}
