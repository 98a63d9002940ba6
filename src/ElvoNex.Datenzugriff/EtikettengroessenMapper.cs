/*
 * Lists an article's sizes together with the label sizes stored for one variant. The query yields
 * one row per grps position of the article's size run. The overridden reader sets each row's
 * Status according to whether an aetg row was joined for that size.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using GlobaleDefinitionen;
using ViewModels.SL.Artikelverwaltung;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Die Groessen des Groessengangs eines Artikels (grps ueber agru_gg) mit den Etikettgroessen US/UK/EU der Ausfuehrung (aetg).
    /// Eine Groesse ohne aetg-Zeile kommt als Neu, eine mit Zeile als Unveraendert.
    /// </summary>
    public class EtikettengroessenMapper : DatenMapper<Etikettengroessen>, IEtikettengroessenMapper
    {
        /// <summary>
        /// aetg_pos_ref is read only as a marker. It is NULL exactly when the left join found no
        /// aetg row for that size, and in that case the three label sizes are NULL too.
        /// </summary>
        private const string _SqlEtikettengroessen = @"
SELECT grps_pos_ref    AS PosRef,
       grps_groesse    AS Groesse,
       aetg_groesse_us AS EtikettUs,
       aetg_groesse_uk AS EtikettUk,
       aetg_groesse_eu AS EtikettEu,
       aetg_pos_ref
  FROM dbo.agru WITH (NOLOCK)
  JOIN dbo.grps WITH (NOLOCK)
    ON grps_mandant = agru_mandant
   AND grps_gg      = agru_gg
  LEFT JOIN dbo.aetg WITH (NOLOCK)
    ON aetg_mandant  = agru_mandant
   AND aetg_key_agru = agru_key_agru
   AND aetg_key_aaus = @KeyAaus
   AND aetg_pos_ref  = grps_pos_ref
 WHERE agru_mandant  = @Mandant
   AND agru_key_agru = @KeyAgru
 ORDER BY grps_pos_ref";

        public ObservableCollection<Etikettengroessen> HoleEtikettengroessen(ServerParameter serverParameter, int keyAgru, byte keyAaus)
        {
            _PruefeServerParameter(serverParameter);
            var liste = new ObservableCollection<Etikettengroessen>();
            // The byte variant key is passed as a short.
            DbZugriff.LiesDaten(_SqlEtikettengroessen, new Dictionary<string, object>
            {
                { "@Mandant", serverParameter.Mandant },
                { "@KeyAgru", keyAgru },
                { "@KeyAaus", (short)keyAaus }
            }, reader => _LiesDatenInListeAus(reader, liste));
            return liste;
        }

        protected override void _LiesDatenInListeAus(IDataReader reader, IList<Etikettengroessen> ergebnisliste)
        {
            while (reader.Read())
            {
                var groesse = ErzeugeDatenObjektAus(reader);
                // Example: sizes at positions 1 and 2, with an aetg row only for 2, give position
                // 1 as Neu and position 2 as Unveraendert.
                groesse.Status = reader.IsDBNull(reader.GetOrdinal("aetg_pos_ref")) ? ElementStatus.Neu : ElementStatus.Unveraendert;
                ergebnisliste.Add(groesse);
            }
        }
    }
}
