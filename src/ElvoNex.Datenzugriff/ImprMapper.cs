/*
 * Writes one message to the impr interface log. SpeicherMeldung draws a new key for table "impr"
 * from SchluesselGeneratorBasis, fills an Impr from its arguments and hands it to Speichere.
 */
using System;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Schreibt Meldungen in das Schnittstellenprotokoll impr; der Schluessel kommt aus dem Schluesselgenerator.</summary>
    public class ImprMapper : DatenMapper<Impr>, IImprMapper
    {
        public void SpeicherMeldung(ServerParameter serverParameter, int keyFili, byte kasse, byte type, string status, string keyTable, string tabelle, string text, int eximpNr, DateTime datum, byte bearbeitet, string xml)
        {
            // Checked before DbZugriff is used, first for the key and then for the save.
            _PruefeServerParameter(serverParameter);
            // A new SchluesselGeneratorBasis is built on the mapper's DbZugriff for each call;
            // Status is set to ElementStatus.Neu, marking the object as new for Speichere.
            var meldung = new Impr
            {
                impr_key_impr = new SchluesselGeneratorBasis(DbZugriff).HoleSchluesselFuer(serverParameter, "impr"),
                impr_key_fili = keyFili,
                impr_kasse = kasse,
                impr_type = type,
                impr_status = status,
                impr_key_table = keyTable,
                impr_tabelle = tabelle,
                impr_text = text,
                impr_eximp_nr = eximpNr,
                impr_datum = datum,
                impr_bearbeitet = bearbeitet,
                impr_xml = xml,
                Status = ElementStatus.Neu
            };
            Speichere(serverParameter, meldung);
        }
    }
}
