/*
 * Lists the article delivery note numbers whose transfer positions the report covers.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    [DataContract]
    public class TrfsReportParameter
    {
        [DataMember] public List<string> Lieferscheine { get; set; }
    }
}
