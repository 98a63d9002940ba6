/*
 * Checks option lookups against a freshly filled dbo.opti. A row for the caller's user beats the
 * empty-user row of the same mandant and option, and rows of other mandants are not returned.
 * Options without any row yield the given default or an empty string.
 */
using GlobaleDefinitionen;
using Implementationen;
using Xunit;

namespace ElvoNex.Tests
{
    [Collection("Datenbank")]
    public class OptiTests
    {
        [Fact]
        public void DerWertDesBenutzersGehtVorSonstGiltDerDefault()
        {
            Datenbank.Fuehre(@"DELETE FROM dbo.opti; INSERT INTO dbo.opti (opti_mandant, opti_option, opti_userid, opti_wert) VALUES
                (1, 26, '', '5'), (1, 26, 'test', '7'), (2, 26, '', '9'), (1, 543, '', '1'), (1, 6005, '', 'Futter ')");
            var opti = new OptiImplementation();

            Assert.Equal(7, opti.HoleIntWert(Datenbank.Parameter, 26));
            Assert.Equal(5, opti.HoleIntWert(new ServerParameter { Mandant = 1, UserId = "anderer" }, 26));
            Assert.True(opti.HoleBoolWert(Datenbank.Parameter, 543));
            // The stored value carries a trailing blank that comes back trimmed.
            Assert.Equal("Futter", opti.HoleStringWert(Datenbank.Parameter, 6005));

            Assert.Equal(1, opti.HoleIntWertMitDefault(Datenbank.Parameter, 1317, 1));
            Assert.True(opti.HoleBoolWertMitDefault(Datenbank.Parameter, 5004, true));
            Assert.Equal("", opti.HoleStringWert(Datenbank.Parameter, 5002));
        }
    }
}
