/*
 * Data contract with the options for turning returns into documents: the return keys, print and
 * report kind, whether the remark is printed, a report path and a preview flag. Every property is
 * a DataMember, so all of them are serialized.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using GlobaleDefinitionen;

namespace ElvoNex.GlobaleDefinitionen
{
    /// <summary>Welche Retouren (rvwp-Schluessel) wie zu Belegen werden.</summary>
    [DataContract]
    public class RetourenBelegparameter
    {
        [DataMember] public IList<int> Retouren { get; set; }
        [DataMember] public RetourenDruckart Druckart { get; set; }
        [DataMember] public RetourenReportsart Reportsart { get; set; }
        [DataMember] public bool BemerkungDrucken { get; set; }
        [DataMember] public string ReportPfad { get; set; }
        [DataMember] public bool Vorschau { get; set; }
        [DataMember] public Dictionary<int, string> RetourenDictonary { get; set; }
    }
}
