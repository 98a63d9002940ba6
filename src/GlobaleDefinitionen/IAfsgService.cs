using System.Collections.Generic;
using System.ServiceModel;
using ElvoNex.Datenzugriff;

namespace GlobaleDefinitionen
{
    /// <summary>Die Groessen der Festsortimente (afsg). SpeichereListe traegt [OperationBehavior]: kein IImplementation&lt;Afsg&gt;.</summary>
    [ServiceContract]
    public interface IAfsgService
    {
        void InitialisiereImplementation(IDbZugriff dbZugriff);

        [OperationContract]
        FehlerObjekt SpeichereListe(ServerParameter serverParameter, IList<Afsg> liste);
    }
}
