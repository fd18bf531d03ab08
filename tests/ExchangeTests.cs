using DraleLin;
using Xunit;

namespace Mivenor.Dp.Tests
{
    public class ExchangeTests
    {
        [Fact]
        public void ARunspaceWhoseSetupFailedIsSetUpAgain()
        {
            // No Exchange server is installed here, so the setup fails after the version query.
            TApplicationExchangePowershell powershell = new TApplicationExchangePowershell();
            ProgramRunner.Console("", () =>
            {
                Assert.False(powershell.InitializeRunSpace());
                Assert.False(powershell.InitializeRunSpace());
            });
        }
    }
}
