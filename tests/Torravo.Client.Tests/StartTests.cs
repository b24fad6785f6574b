using Torravo.Client.Trader.Util;
using Xunit;

namespace Torravo.Client.Tests
{
    [Collection("servers")]
    public class StartTests
    {
        private readonly StandIns servers;

        public StartTests(StandIns servers)
        {
            this.servers = servers;
        }

        /// <summary>
        /// The start check and the menu's check each read the update XML; the second read must
        /// not wait on the first one's probe.
        /// </summary>
        [Fact]
        public void UpdateServiceIsReadAgainAndPublishesTheOwnVersion()
        {
            AppInfo.Instance().CurNetwork = new NetworkConfig { UpdateURL = "http://127.0.0.1:" + servers.Http.Port + "/update" };
            for (int i = 0; i < 3; i++)
            {
                UpdateConfigObject update = new UpdateConfigObject().Read();
                Assert.Equal(ConstsTrader.Version, update.SoftVersion);
                Assert.StartsWith("http://127.0.0.1:", update.SoftServer);
            }
        }
    }
}
