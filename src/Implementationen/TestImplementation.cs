/*
 * WCF test service whose single operation returns the sum of two integers.
 */
using System.ServiceModel;
using System.ServiceModel.Activation;

namespace Implementationen
{
    [ServiceBehavior(IncludeExceptionDetailInFaults = true)]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
	public class TestImplementation : ITestImplementation
	{
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public int Addiere(int a, int b)
        {
            // The sum uses the build's overflow setting; when unchecked, int.MaxValue + 1 wraps to
            // int.MinValue.
            return a + b;
        }
	} 
}
