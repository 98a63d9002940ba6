/*
 * Service for ages rows that takes all its behaviour from ImplementationenBasis with an
 * AgesMapper.
 */
using GlobaleDefinitionen;
using ElvoNex.Datenzugriff;

namespace Implementationen
{
    public class AgesImplementation : ImplementationenBasis<Ages, IAgesMapper>, IAgesService
    {
        public AgesImplementation() : base(new AgesMapper()) { }
    }
}
