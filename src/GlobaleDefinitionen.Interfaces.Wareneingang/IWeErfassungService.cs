using System.Collections.Generic;
using System.ServiceModel;
using GlobaleDefinitionen.Abbildungen.Wareneingang;

namespace GlobaleDefinitionen.Interfaces.Wareneingang
{
    /// <summary>Manuelle Wareneingangserfassung: Einstellungen, Artikeldaten einer Filiale und das Buchen der erfassten Zeilen.</summary>
    [ServiceContract]
    public interface IWeErfassungService
    {
        /// <summary>
        /// Loads the settings that SpeichereEinstellungen stores.
        /// </summary>
        [OperationContract]
        WeEinstellungen HoleEinstellungen(ServerParameter parameter);

        [OperationContract]
        void SpeichereEinstellungen(ServerParameter parameter, WeEinstellungen einstellungen);

        /// <summary>Bucht je Zeile einen Wareneingang; EingefuegterSchluessel nennt die Indizes der gebuchten Zeilen ("0,2").</summary>
        [OperationContract]
        FehlerObjekt SpeichereListe(ServerParameter parameter, IList<WeErfassung> liste);

        /// <summary>
        /// The article data for keyAgru and keyAaus are per branch, so keyFili must name the
        /// branch.
        /// </summary>
        [OperationContract]
        WeArtikeldaten HoleArtikeldaten(ServerParameter parameter, int keyFili, int keyAgru, byte keyAaus);
    }
}
