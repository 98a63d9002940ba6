/*
 * Reads and updates imported till records in dbo.imda for one Mandant. HoleAlleFuerNachbearbeitung
 * and HoleAnzahl both start from _SqlNachbearbeitung, but the list adds the caller's filter and
 * the count does not, so the count can exceed the list length. SetzeStatusFuer moves one record,
 * addressed by import type, import number and record number, to a new status.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Die importierten Kassensaetze (imda). Zur Nachbearbeitung stehen die Saetze an, die der Import nicht zerlegen (Status 1)
    /// oder nicht zuordnen (Status 2) konnte; gebucht (9) und erledigt (4) sind abgeschlossen.
    /// </summary>
    public class ImdaMapper : DatenMapper<Imda>, IImdaMapper
    {
        /// <summary>
        /// Base query for records in status 1 or 2; callers append PlatzhalterWhere or wrap the
        /// query, so further criteria follow the IN clause.
        /// </summary>
        private const string _SqlNachbearbeitung = @"
SELECT *
  FROM dbo.imda WITH (NOLOCK)
 WHERE imda_mandant = @Mandant
   AND imda_status IN (1, 2) ";

        /// <summary>
        /// Identifies the record by Mandant, import type, import number and record number together.
        /// </summary>
        private const string _SqlSetzeStatus = @"
UPDATE dbo.imda
   SET imda_status = @Status
 WHERE imda_mandant   = @Mandant
   AND imda_importtyp = @ImportTyp
   AND imda_importnr  = @ImportNr
   AND imda_satznr    = @SatzNr";

        public ObservableCollection<Imda> HoleAlleFuerNachbearbeitung(ServerParameter serverParameter, IList<Filterkriterium> filter)
        {
            return _HoleAlleFuerFilter(serverParameter, filter, _SqlNachbearbeitung + PlatzhalterWhere + " ORDER BY imda_importtyp, imda_importnr, imda_satznr");
        }

        public FehlerObjekt SetzeStatusFuer(ServerParameter serverParameter, byte status, byte importTyp, int importNummer, int satzNummer)
        {
            _PruefeServerParameter(serverParameter);
            // The byte arguments are widened to short before binding, while the int numbers are
            // bound unchanged.
            DbZugriff.FuehreBefehlAus(_SqlSetzeStatus, new Dictionary<string, object>
            {
                { "@Mandant", serverParameter.Mandant }, { "@Status", (short)status }, { "@ImportTyp", (short)importTyp }, { "@ImportNr", importNummer }, { "@SatzNr", satzNummer }
            });
            // Returns an empty FehlerObjekt; the command's outcome is not inspected here.
            return new FehlerObjekt();
        }

        public int HoleAnzahl(ServerParameter serverParameter)
        {
            _PruefeServerParameter(serverParameter);
            // Wraps the base query as a derived table so that COUNT(*) counts exactly its rows;
            // only @Mandant is bound and no filter applies. Convert.ToInt32 accepts whatever
            // numeric type the provider returns for the count.
            return Convert.ToInt32(DbZugriff.HoleSkalar("SELECT COUNT(*) FROM (" + _SqlNachbearbeitung + ") nachbearbeitung", new Dictionary<string, object> { { "@Mandant", serverParameter.Mandant } }));
        }
    }
}
