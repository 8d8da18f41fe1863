using System;
using System.Net;
using System.Net.Sockets;
using WOTAssistant.Stubs.DataServer;
using Xunit;

namespace WOTAssistant.Tests.DataServer
{
    /// <summary>
    /// Starts the data-server stand-in once for the whole test run on a free 127.0.0.1 port and
    /// points WOTASSISTANT_DATA_SERVER_URL at it, so every proxy call goes there. Url has no
    /// trailing slash.
    /// </summary>
    public class DataServerFixture
    {
        public const string Collection = "Data server stand-in";

        private static readonly Lazy<string> SharedUrl = new Lazy<string>(Start);

        public DataServerFixture()
        {
            Url = SharedUrl.Value;
        }

        public string Url { get; private set; }

        private static string Start()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            new DataServerStandIn(port).Start();
            var url = "http://127.0.0.1:" + port;
            Environment.SetEnvironmentVariable("WOTASSISTANT_DATA_SERVER_URL", url);
            return url;
        }
    }

    [CollectionDefinition(DataServerFixture.Collection)]
    public class DataServerCollection : ICollectionFixture<DataServerFixture>
    {
    }
}
