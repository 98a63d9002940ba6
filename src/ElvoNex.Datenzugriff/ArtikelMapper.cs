/*
 * Maps articles as joined rows of master data (agru) and variant (aaus). Reading builds both parts
 * from one record through inner mappers. Saving hands each part to its own mapper on this mapper's
 * connection. Further queries return a size's purchase and sale price in a branch valid on a date,
 * the article number the caller edited last, and whether a variant is in a price campaign on a
 * date. Each public method checks the server parameters before it touches DbZugriff.
 */
using System;
using System.Collections.Generic;
using System.Data;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Artikel aus Grunddaten (agru) und Ausfuehrung (aaus): gelesen als eine Zeile je Ausfuehrung eines nicht geloeschten Artikels,
    /// gespeichert in beide Tabellen. Dazu die Preise einer Groesse in einer Filiale und ob eine Preisaktion laeuft.
    /// </summary>
    public class ArtikelMapper : DatenMapper<Artikel>, IArtikelMapper
    {
        private const string _SqlPreiseDerGroesse = @"
SELECT arek.*, arvk.*
  FROM dbo.arvk WITH (NOLOCK)
  JOIN dbo.arek WITH (NOLOCK)
    ON arek_mandant  = arvk_mandant
   AND arek_key_agru = arvk_key_agru
   AND arek_key_aaus = arvk_key_aaus
   AND arek_pos_ref  = arvk_pos_ref
 WHERE arvk_mandant  = @Mandant
   AND arvk_key_agru = @KeyAgru
   AND arvk_key_aaus = @KeyAaus
   AND arvk_pos_ref  = @PosRef
   AND arvk_key_fili = @KeyFili
   AND arvk_ab = (SELECT MAX(v.arvk_ab) FROM dbo.arvk v
                   WHERE v.arvk_mandant = arvk.arvk_mandant AND v.arvk_key_fili = arvk.arvk_key_fili
                     AND v.arvk_key_agru = arvk.arvk_key_agru AND v.arvk_key_aaus = arvk.arvk_key_aaus
                     AND v.arvk_pos_ref = arvk.arvk_pos_ref AND v.arvk_ab <= @AbDatum)
   AND arek_ab = (SELECT MAX(e.arek_ab) FROM dbo.arek e
                   WHERE e.arek_mandant = arvk.arvk_mandant AND e.arek_key_agru = arvk.arvk_key_agru
                     AND e.arek_key_aaus = arvk.arvk_key_aaus AND e.arek_pos_ref = arvk.arvk_pos_ref
                     AND e.arek_ab <= @AbDatum)";

        /// <summary>
        /// A campaign counts when it started at or before the check moment and ends on the check
        /// date or later. The CAST makes the end comparison by date only. Deleted positions do not
        /// count.
        /// </summary>
        private const string _SqlInPreisAktion = @"
SELECT COUNT(*)
  FROM dbo.pmap WITH (NOLOCK)
  JOIN dbo.pmak WITH (NOLOCK)
    ON pmak_mandant  = pmap_mandant
   AND pmak_key_pmak = pmap_key_pmak
 WHERE pmap_mandant  = @Mandant
   AND pmap_key_agru = @KeyAgru
   AND pmap_key_aaus = @KeyAaus
   AND pmap_deldat IS NULL
   AND pmak_von <= @PruefDatum
   AND pmak_bis >= CAST(@PruefDatum AS date)";

        /// <summary>
        /// Takes the latest edit time among the editor's articles that are not deleted. If several
        /// articles share that time, the smallest article number wins.
        /// </summary>
        private const string _SqlZuletztBearbeitet = @"
SELECT MIN(agru_anr)
  FROM dbo.agru WITH (NOLOCK)
 WHERE agru_mandant = @Mandant
   AND agru_editor  = @Editor
   AND agru_deldat IS NULL
   AND agru_editdat = (SELECT MAX(z.agru_editdat) FROM dbo.agru z
                        WHERE z.agru_mandant = @Mandant AND z.agru_editor = @Editor AND z.agru_deldat IS NULL)";

        /// <summary>
        /// These inner mappers supply the column mapping per table. The agru and aaus mappers also
        /// do the writing in Speichere.
        /// </summary>
        private readonly DatenMapper<Agru> _AgruMapper = new DatenMapper<Agru>();
        private readonly AausMapper _AausMapper = new AausMapper();
        private readonly DatenMapper<Arek> _ArekLeser = new DatenMapper<Arek>();
        private readonly DatenMapper<Arvk> _ArvkLeser = new DatenMapper<Arvk>();

        /// <summary>Ob der Aufrufer EK-Preise sehen darf; sonst bleibt der EK der Preisabfrage leer.</summary>
        public bool BenutzerDarfEkPreisAnzeigen { get; set; } = true;

        /// <summary>
        /// Reading all articles yields one row per variant of each article that is not deleted,
        /// ordered by article key and variant key. An article without a variant row does not
        /// appear, because of the inner join.
        /// </summary>
        protected override void _DefiniereGenerierteSqlStatements()
        {
            _SqlSelectAlle = @"
SELECT agru.*, aaus.*
  FROM dbo.agru WITH (NOLOCK)
  JOIN dbo.aaus WITH (NOLOCK)
    ON aaus_mandant  = agru_mandant
   AND aaus_key_agru = agru_key_agru
 WHERE agru_mandant = @Mandant
   AND agru_deldat IS NULL " + PlatzhalterWhere + @"
 ORDER BY agru_key_agru, aaus_key_aaus";
        }

        /// <summary>
        /// Both parts are built from the same record because the SELECT returns agru.* and aaus.*
        /// together. Marking them Unveraendert means a later Speichere writes them only if
        /// something is changed.
        /// </summary>
        public override Artikel ErzeugeDatenObjektAus(IDataRecord datensatz)
        {
            var grunddaten = _AgruMapper.ErzeugeDatenObjektAus(datensatz);
            var ausfuehrung = _AausMapper.ErzeugeDatenObjektAus(datensatz);
            grunddaten.Status = ElementStatus.Unveraendert;
            ausfuehrung.Status = ElementStatus.Unveraendert;
            return new Artikeldaten { Grunddaten = grunddaten, Ausfuehrung = ausfuehrung, Kennzahlen = new ArtikeldatenKennzahlen() };
        }

        /// <summary>Grunddaten und Ausfuehrung je nach ihrem eigenen Status, auf der Verbindung dieses Mappers; ist der Artikel als Ganzes
        /// geaendert (wie bei der Saisonaenderung), werden auch seine unveraenderten Teile geschrieben.</summary>
        public override FehlerObjekt Speichere(ServerParameter serverParameter, Artikel element)
        {
            _PruefeServerParameter(serverParameter);
            foreach (var teil in new IAbbildung[] { element.Grunddaten, element.Ausfuehrung })
            {
                // For example, an article with Status Geaendert and an unchanged Ausfuehrung gets
                // the Ausfuehrung marked Geaendert, so both tables are written. An article that is
                // itself unchanged leaves its parts' statuses as they are.
                if (teil != null && element.Status == ElementStatus.Geaendert && teil.Status == ElementStatus.Unveraendert)
                {
                    teil.Status = ElementStatus.Geaendert;
                }
            }
            // Handing over this mapper's DbZugriff makes both writes use the same access.
            _AgruMapper.InitialisiereMapper(DbZugriff);
            _AausMapper.InitialisiereMapper(DbZugriff);
            var fehler = new FehlerObjekt();
            if (element.Grunddaten != null)
            {
                // Errors from both saves are gathered in one FehlerObjekt. The variant is saved
                // even if saving the master data reported errors.
                fehler.AddRange(_AgruMapper.Speichere(serverParameter, element.Grunddaten));
            }
            if (element.Ausfuehrung != null)
            {
                fehler.AddRange(_AausMapper.Speichere(serverParameter, element.Ausfuehrung));
            }
            return fehler;
        }

        /// <summary>Die Preise der Groesse in der Filiale, die am Datum galten (ohne Preis leere Preise).</summary>
        public PreisPosition HoleArtikelpreiseFuer(ServerParameter parameter, ArtikelSuche artikel, GroesseSuche groesse, int keyFili, DateTime abDatum)
        {
            _PruefeServerParameter(parameter);
            // Starting with empty price objects means that when no row is found, the caller still
            // gets an EK and VK to read.
            var preis = new PreisPosition { Ek = new Arek(), Vk = new Arvk() };
            DbZugriff.LiesDaten(_SqlPreiseDerGroesse, new Dictionary<string, object>
            {
                { "@Mandant", parameter.Mandant },
                { "@KeyAgru", artikel.agru_key_agru },
                { "@KeyAaus", (short)artikel.aaus_key_aaus },
                { "@PosRef", (short)groesse.grps_pos_ref },
                { "@KeyFili", keyFili },
                { "@AbDatum", abDatum }
            }, reader =>
            {
                // Only the first row is used.
                if (reader.Read())
                {
                    // Without EK permission the purchase price stays an empty Arek, even when a
                    // row was found.
                    preis.Ek = BenutzerDarfEkPreisAnzeigen ? _ArekLeser.ErzeugeDatenObjektAus(reader) : new Arek();
                    preis.Vk = _ArvkLeser.ErzeugeDatenObjektAus(reader);
                }
            });
            return preis;
        }

        /// <summary>Die Artikelnummer des Artikels, den der Benutzer des Aufrufs zuletzt bearbeitet hat (agru_editor, agru_editdat); sonst leer.</summary>
        public string HoleZuletztBearbeitetenArtikel(ServerParameter parameter)
        {
            _PruefeServerParameter(parameter);
            var anr = DbZugriff.HoleSkalar(_SqlZuletztBearbeitet, new Dictionary<string, object> { { "@Mandant", parameter.Mandant }, { "@Editor", parameter.Editor } });
            // MIN over no rows gives NULL, which becomes an empty string here.
            return anr == null || anr is DBNull ? string.Empty : (string)anr;
        }

        /// <summary>Ob die Ausfuehrung am Pruefdatum in einer laufenden Preisaktion (pmak/pmap) steht.</summary>
        public bool IstArtikelInPreisAktion(ServerParameter serverParameter, int keyAgru, int keyAaus, DateTime pruefDatum)
        {
            _PruefeServerParameter(serverParameter);
            // keyAaus arrives as int but is sent as short. Convert.ToInt64 accepts the numeric
            // COUNT value, and any count above zero means "in a campaign".
            return Convert.ToInt64(DbZugriff.HoleSkalar(_SqlInPreisAktion, new Dictionary<string, object>
            {
                { "@Mandant", serverParameter.Mandant },
                { "@KeyAgru", keyAgru },
                { "@KeyAaus", (short)keyAaus },
                { "@PruefDatum", pruefDatum }
            })) > 0;
        }
    }
}
