/*
 * Builds order letters in two steps. Initialisiere takes the shared context (parameters, mandant,
 * articles, branches, customer numbers, user and report path), and ErstelleBrief then produces one
 * BestellBrief per call.
 */
using System.Collections.ObjectModel;

using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IBestellBriefErstellerBasis
    {
        void Initialisiere(ServerParameter serverParameter, BestellParameter bestellParameter,
            BestellMandant mandant, ObservableCollection<BestellArtikel> artikel,
            ObservableCollection<BestellFiliale> filialen, ObservableCollection<Lfkn> filialKundennummern,
            string benutzer, string reportPfad);

        /// <summary>
        /// keyFili, kopf and bestellNr select which letter is built from the initialised context.
        /// </summary>
        BestellBrief ErstelleBrief(int keyFili, BestellKopf kopf, int bestellNr);
    }
}
