using System.Collections.Generic;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Buchungen
{
    public interface IDruckjobErzeuger
    {
        /// <summary>Mit true beginnen die naechsten Zeilen einen neuen Druckjob, sonst gehen sie an den letzten des Benutzers.</summary>
        bool NeueDruckJobsErstellen { get; set; }

        void Initialisiere(IDbZugriff dbZugriff);

        FehlerObjekt Erzeuge(IList<IBuchung> buchungen, int druckTyp, string etikettenTyp);

        FehlerObjekt ErzeugeEtikettenDruckJobsFuerBestand(IList<IBuchung> buchungen, int bestandsArt, int druckTyp, string etikettenTyp);

        FehlerObjekt ErzeugeEtikettenDruckJobsFuerBestand(IList<IBuchung> buchungen);
    }
}
