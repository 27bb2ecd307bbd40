/*
 * Starts one local controller and provisioning server on a free loopback port and runs the HTTP
 * helper and provisioning flow against it. The static class writes the rights file and starts the
 * server the first time a test touches `StandIn`, so both test classes reuse that single instance.
 * The provisioning test swaps the device's storage path and id and restores them in `finally`.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using JalroRel;
using Xunit;

namespace OblatixTests
{
    /// <summary>The stand-in controller and provisioning server, started once for all tests.</summary>
    internal static class StandIn
    {
        /// <summary>
        /// Field initializers run in order before the static constructor body, so the file path and
        /// URL exist when the constructor writes the file and starts the server.
        /// </summary>
        public static readonly string RightsFile = Path.Combine(Directory.CreateTempSubdirectory().FullName, "rights.txt");
        public static readonly string BaseUrl = "http://127.0.0.1:" + FreePort();

        static StandIn()
        {
            // Each line is a device id followed by its rights; the test device is granted
            // "Programm Uhr".
            File.WriteAllText(RightsFile, "Android_MELVITEC_test Programm Uhr\n");
            new OblatixServer.Server(new System.Uri(BaseUrl).Port, RightsFile).Start();
        }

        public static int FreePort()
        {
            // Port 0 makes the system pick an unused port, which is read back and released for the
            // caller.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }
    }

    public class HttpTests
    {
        [Fact]
        public void HttpRequestsTalkToTheController()
        {
            var http = HttpRequests.Instance;
            Assert.True(http.UrlIsValid(StandIn.BaseUrl));
            // A freshly found free port has no listener, so the URL must be reported invalid.
            Assert.False(http.UrlIsValid("http://127.0.0.1:" + StandIn.FreePort()));

            // The expected reply echoes each byte as three digits: 1, 23 and 255 become
            // "001023255".
            Assert.Equal("SET: DATA=001023255 bytes 1,23,255", http.GetCommandResponse(StandIn.BaseUrl, "SET", new byte[] { 1, 23, 255 }));
            Assert.Equal("INFO: holding 3 bytes", http.GetCommandResponse(StandIn.BaseUrl, "INFO"));
            using (var client = new WebClientEx())
                Assert.Equal("INFO: holding 3 bytes", client.DownloadString(StandIn.BaseUrl + "/CMD/?CMD=SendCmd&SUBCMD=INFO"));

            http.IsBusy = true;
            try
            {
                // While `IsBusy` is set, `GetString` returns an empty string instead of the
                // server's reply.
                Assert.Equal("", http.GetString(StandIn.BaseUrl, StandIn.BaseUrl + "/CMD/?CMD=SendCmd&SUBCMD=INFO"));
            }
            finally
            {
                http.IsBusy = false;
            }
        }

        [Fact]
        public void ProvisioningIsFetchedStoredAndChecked()
        {
            var app = App.Instance;
            string storage = DeviceInfo.Instance.StoragePath;
            string id = DeviceInfo.Instance.DeviceId;
            try
            {
                DeviceInfo.Instance.StoragePath = Directory.CreateTempSubdirectory().FullName;
                DeviceInfo.Instance.DeviceId = "Android_MELVITEC_test";
                app.ProvisioningUrl = StandIn.BaseUrl + "/Kunden/GetProvision.php";
                app.GetProvisioning();
                // Only the rights after the device id are stored in the provisioning file.
                Assert.Equal("Programm Uhr", File.ReadAllText(DeviceInfo.Instance.StorageSaveProvisioning));

                app.Provisioning = string.Empty;
                Assert.False(app.CheckRight("Uhr"));
                // `CheckProvisioning` reloads the rights, which were cleared just before, so "Uhr"
                // is granted again.
                app.CheckProvisioning();
                Assert.True(app.CheckRight("Uhr"));
                Assert.False(app.CheckRight("Kalender"));

                DeviceInfo.Instance.StoragePath = Directory.CreateTempSubdirectory().FullName;
                DeviceInfo.Instance.DeviceId = "Android_MELVITEC_unknown";
                app.GetProvisioning();
                // An id missing from the rights file leaves no provisioning file in the fresh
                // directory.
                Assert.False(File.Exists(DeviceInfo.Instance.StorageSaveProvisioning));
            }
            finally
            {
                DeviceInfo.Instance.StoragePath = storage;
                DeviceInfo.Instance.DeviceId = id;
                app.Provisioning = string.Empty;
            }
        }
    }
}
