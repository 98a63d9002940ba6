/*
 * Declares a WCF contract with a single integer Addiere operation.
 */
using System.ServiceModel;

namespace Implementationen
{
    [ServiceContract()]
    public interface ITestImplementation
    {
        [OperationContract()]
        int Addiere(int a, int b);
    }
}
