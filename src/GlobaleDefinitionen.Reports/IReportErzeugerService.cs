using System.Collections.Generic;

namespace GlobaleDefinitionen.Reports
{
    /// <summary>Erzeugt Reports als PDF fuer den Mailversand.</summary>
    public interface IReportErzeugerService
    {
        /// <summary>Ein PDF aus der Reportvorlage (trdx) mit einem Beleg je serialisiertem Belegparameter.</summary>
        Ergebnis<ReportParameterMailversand> ErzeugePdfAusTrdxFuerMailversand(ServerParameter serverParameter, List<string> belegeParameter, string trdxDateiname, Mkto mkto);

        /// <summary>Ein PDF zu den serialisierten Belegparametern.</summary>
        Ergebnis<ReportParameterMailversand> ErstelleDruckdatenFuerListAndLabelUndDruckeReportFuerMailversand(ServerParameter serverParameter, string belegparameter, Mkto mkto);
    }
}
