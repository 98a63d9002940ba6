using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein geplanter Task (Tabelle task), den ein ITaskAusfuehrer ausfuehrt; letzte Ausfuehrung fuer Exporte seit dann.</summary>
    [DataContract]
    public class Task : AbbildungBasis
    {
        [DataMember] public int task_key_task { get; set; }
        [DataMember] public string task_name { get; set; }
        [DataMember] public DateTime? task_letzteausfuehrung { get; set; }
    }
}
