/*
 * Maps dbo.rvwp rows of the current mandant to RetourePosition. Besides the generic load and save,
 * SpeichereFuerKundenanschreiben writes only the publication date, the customer status and the
 * edit time of one position.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Die Retourenpositionen (rvwp) des Mandanten als RetourePosition; fuer das Kundenanschreiben nur dessen Felder.</summary>
    public class RetourePositionMapper : DatenMapper<RetourePosition>, IRetourePositionMapper
    {
        public FehlerObjekt SpeichereFuerKundenanschreiben(ServerParameter serverParameter, RetourePosition element)
        {
            // The server parameters are checked and stored before _ErstelleParameterliste builds
            // the base list from them. The @Mandant that the statement needs is not added here.
            _PruefeServerParameter(serverParameter);
            _ServerParameter = serverParameter;
            var parameter = _ErstelleParameterliste();
            parameter["@KeyRvwp"] = element.rvwp_key_rvwp;
            parameter["@Veroeffentlicht"] = element.rvwp_kunde_veroeffentlicht_am;
            // The customer status is passed as a short value.
            parameter["@StatusKunde"] = (short)element.rvwp_status_kunde;
            // rvwp_editdat comes from the database clock via now(), not from the element.
            DbZugriff.FuehreBefehlAus(@"
UPDATE dbo.rvwp SET rvwp_kunde_veroeffentlicht_am = @Veroeffentlicht, rvwp_status_kunde = @StatusKunde, rvwp_editdat = now()
 WHERE rvwp_mandant = @Mandant AND rvwp_key_rvwp = @KeyRvwp", parameter);
            return new FehlerObjekt();
        }

        protected override void _DefiniereGenerierteSqlStatements()
        {
            // PlatzhalterWhere marks where filter conditions are spliced in, after the mandant
            // restriction.
            _SqlSelectAlle = "SELECT * FROM dbo.rvwp WHERE rvwp_mandant = @Mandant " + PlatzhalterWhere;
        }
    }
}
