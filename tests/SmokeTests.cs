using solroLor.Model;
using Xunit;

namespace Tests
{
    public class SmokeTests
    {
        [Fact]
        public void Settings()
        {
            Assert.Equal("test-access", solroLor.Helper.NewCloudClient.serverAccessKey);
            Assert.True(NetworkCenter.IsConnected);
        }
    }
}
