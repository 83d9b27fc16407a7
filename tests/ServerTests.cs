/*
 * Checks NetworkController's login against GameServer.Server on a loopback port. The first test
 * gets a token at start, then restarts the server and checks that the old token is rejected with
 * TokenFail and replaced by a different one. The second uses the default URL with no server behind
 * it and expects an empty token and a connection error in the log.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace Meldario.Tests
{
    /// <summary>G15: NetworkController against the game server stand-in on a free loopback port.</summary>
    public class ServerTests
    {
        static int FreePort()
        {
            // Port 0 makes the system pick a free port; stopping the listener releases it for the
            // server.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        [Fact]
        public void G15_LogsInOnStartAndAgainWhenTheServerRejectsTheToken()
        {
            int port = FreePort();
            var serverLog = new StringWriter();
            var server = new GameServer.Server(port, serverLog);
            using var play = new Play(("levelIndex", 1), ("tipCount", 0));
            play.Game("http://127.0.0.1:" + port + "/casualgame");
            play.Do("wait 1");
            string first = play.G.Network.Token;
            Assert.NotEqual("", first);
            Assert.Contains("id:10001", play.Log.ToString());

            server.Dispose();
            // The new server uses the same port and log, so the token issued earlier now meets
            // TokenFail, as the assertion below checks.
            server = new GameServer.Server(port, serverLog);
            // This request is sent with the old token, which triggers the rejection and the new
            // login.
            play.Do("start", "tip");
            Assert.Contains("AdState Req type 1 time 0 interval 0 channel chuanshanjia -> TokenFail", serverLog.ToString());
            Assert.NotEqual("", play.G.Network.Token);
            Assert.NotEqual(first, play.G.Network.Token);
            server.Dispose();
        }

        [Fact]
        public void G15_WithNoServerTheTokenStaysEmpty()
        {
            using var play = new Play();
            play.Game();
            play.Do("wait 1");
            Assert.Equal("", play.G.Network.Token);
            Assert.Contains("Cannot connect to destination host", play.Log.ToString());
        }
    }
}
