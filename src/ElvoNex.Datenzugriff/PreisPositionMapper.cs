/*
 * Reads VK/EK price pairs: each arvk row is joined to the arek row of the same article, execution
 * and size reference that was in force on a reference day. The first query uses today as the
 * reference day and keeps only each branch's current VK. The second uses each VK's own start day,
 * over all VKs from a given date. Each joined record is split into an Arek and an Arvk object,
 * using two plain readers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Preise als Paare aus Verkaufspreis (arvk, je Filiale) und dem Einkaufspreis (arek) derselben Groesse, der an dessen Tag galt.
    /// </summary>
    public class PreisPositionMapper : DatenMapper<PreisPosition>, IPreisPositionMapper
    {
        /// <summary>
        /// &lt;&lt;Stichtag&gt;&gt; is either CURRENT_DATE or the correlated arvk.arvk_ab. The EK
        /// taken is the one with the latest start on or before that day. When no EK has started by
        /// then, MAX is NULL and the VK row is dropped.
        /// </summary>
        private const string _SqlPreise = @"
SELECT arek.*, arvk.*
  FROM dbo.arvk WITH (NOLOCK)
  JOIN dbo.arek WITH (NOLOCK)
    ON arek_mandant  = arvk_mandant
   AND arek_key_agru = arvk_key_agru
   AND arek_key_aaus = arvk_key_aaus
   AND arek_pos_ref  = arvk_pos_ref
 WHERE arvk_mandant = @Mandant
   AND arek_ab = (SELECT MAX(e.arek_ab)
                    FROM dbo.arek e
                   WHERE e.arek_mandant  = arvk.arvk_mandant
                     AND e.arek_key_agru = arvk.arvk_key_agru
                     AND e.arek_key_aaus = arvk.arvk_key_aaus
                     AND e.arek_pos_ref  = arvk.arvk_pos_ref
                     AND e.arek_ab <= <<Stichtag>>) ";

        /// <summary>
        /// Keeps, per branch and size reference, only the VK with the latest start on or before
        /// today.
        /// </summary>
        private const string _SqlHeuteGueltigerVk = @"
   AND arvk_ab = (SELECT MAX(v.arvk_ab)
                    FROM dbo.arvk v
                   WHERE v.arvk_mandant  = arvk.arvk_mandant
                     AND v.arvk_key_fili = arvk.arvk_key_fili
                     AND v.arvk_key_agru = arvk.arvk_key_agru
                     AND v.arvk_key_aaus = arvk.arvk_key_aaus
                     AND v.arvk_pos_ref  = arvk.arvk_pos_ref
                     AND v.arvk_ab <= CURRENT_DATE) ";

        /// <summary>
        /// The joined record carries both table prefixes, so each reader builds its own object from
        /// the same record.
        /// </summary>
        private readonly DatenMapper<Arek> _ArekLeser = new DatenMapper<Arek>();
        private readonly DatenMapper<Arvk> _ArvkLeser = new DatenMapper<Arvk>();

        /// <summary>Die heute gueltigen Preise der Ausfuehrung: je Groesse und Filiale der letzte VK und der dazu gueltige EK.</summary>
        public ObservableCollection<PreisPosition> HoleArtikelpreiseFuer(ServerParameter parameter, int keyAgru, byte keyAaus)
        {
            return _HoleAlleFuerFilter(parameter, new List<Filterkriterium>
            {
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "arvk_key_agru", keyAgru),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "arvk_key_aaus", keyAaus)
            }, _SqlPreise.Replace("<<Stichtag>>", "CURRENT_DATE") + _SqlHeuteGueltigerVk + PlatzhalterWhere
               + " ORDER BY arvk_pos_ref, arvk_key_fili");
        }

        /// <summary>Alle Preise der Artikel, deren VK ab dem Datum gilt, mit dem EK, der am Tag des VK galt.</summary>
        public List<PreisPosition> HoleArtikelpreiseFuer(ServerParameter parameter, List<int> keyAgrus, DateTime abDatum)
        {
            // Null or empty article lists return an empty list without a database query.
            if (keyAgrus == null || keyAgrus.Count == 0)
            {
                return new List<PreisPosition>();
            }
            // Duplicate article keys are removed, and the time of day is cut off, so every VK
            // starting on that calendar day is included.
            return _HoleAlleFuerFilter(parameter, new List<Filterkriterium>
            {
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.SelectIn, "arvk_key_agru", keyAgrus.Distinct().ToList()),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.GroesserGleich, "arvk_ab", abDatum.Date)
            }, _SqlPreise.Replace("<<Stichtag>>", "arvk.arvk_ab") + PlatzhalterWhere
               + " ORDER BY arvk_key_agru, arvk_key_aaus, arvk_ab, arvk_pos_ref, arvk_key_fili").ToList();
        }

        /// <summary>
        /// Both halves are set to Unveraendert after reading.
        /// </summary>
        public override PreisPosition ErzeugeDatenObjektAus(IDataRecord datensatz)
        {
            var ek = _ArekLeser.ErzeugeDatenObjektAus(datensatz);
            var vk = _ArvkLeser.ErzeugeDatenObjektAus(datensatz);
            ek.Status = ElementStatus.Unveraendert;
            vk.Status = ElementStatus.Unveraendert;
            return new PreisPosition { Ek = ek, Vk = vk };
        }
    }
}
