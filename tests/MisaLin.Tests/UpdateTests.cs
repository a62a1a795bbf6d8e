/*
 * Tests UpdateManager's version check against a local HttpListener that serves one version string,
 * and checks that an unreachable address means no update.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using MisaLin.Settings;
using MisaLin.Updates;
using Xunit;

namespace MisaLin.Tests
{
    public class UpdateTests
    {
        [Theory]
        [InlineData("2.0.3", true)]
        [InlineData("2.0.2", false)]
        public async Task OnlyAVersionAboveTheRunningOneIsNewer(string published, bool expected)
        {
            var address = $"http://127.0.0.1:{FreePort()}/";
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(address);
                listener.Start();
                // GetContext blocks until the check connects, so the single response is served on
                // a pool thread while the test calls the manager.
                var serve = Task.Run(() =>
                {
                    var context = listener.GetContext();
                    var body = Encoding.UTF8.GetBytes(published);
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                });
                SystemPaths.UpdateUrl = address + "version.txt";

                // The two cases bracket the running version, with 2.0.3 counting as newer and
                // 2.0.2 not.
                Assert.Equal(expected, new UpdateManager().IsNewerVersionAvailable());
                await serve;
            }
        }

        [Fact]
        public void AFailedReadIsNoUpdate()
        {
            SystemPaths.SettingsPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            SystemPaths.UpdateUrl = $"http://127.0.0.1:{FreePort()}/version.txt";

            Assert.False(new UpdateManager().IsNewerVersionAvailable());
            // Recursive delete throws when the folder is absent, so the test also expects the
            // manager to create it.
            Directory.Delete(SystemPaths.SettingsPath, true);
        }

        private static int FreePort()
        {
            // Port 0 lets the system pick a free loopback port, which is read back and released
            // for the caller to bind.
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            var port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            return port;
        }
    }
}
