using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>
    /// Die Eingaben des Sammeldrucks: Filter der Artikel oder Auftraege, ob fuer Dispos und/oder Bestand, ob Etiketten
    /// (welcher Typ) und/oder Karteikarten, und ob ein neuer Druckjob begonnen wird.
    /// </summary>
    [DataContract]
    public class Sammeldruck : AbbildungBasis
    {
        [DataMember] public List<Filterkriterium> Filter { get; set; }
        [DataMember] public bool Dispo { get; set; }
        [DataMember] public bool Bestand { get; set; }
        [DataMember] public bool Etiketten { get; set; }
        [DataMember] public bool Karteikarte { get; set; }
        [DataMember] public Etikettentyp EtikettenTyp { get; set; }
        [DataMember] public bool NeueDruckjobs { get; set; }
    }
}
