/*
 * Adds a write of one message with branch, till, type, status, source key and table, text, import
 * number, date, processed flag and XML.
 */
using System;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IImprMapper : IDatenMapper<Impr>
    {
        void SpeicherMeldung(ServerParameter serverParameter, int keyFili, byte kasse, byte type, string status, string keyTable, string tabelle, string text, int eximpNr, DateTime datum, byte bearbeitet, string xml);
    }
}
