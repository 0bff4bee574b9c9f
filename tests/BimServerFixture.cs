using System;
using System.IO;
using RALRITIA.Connection;
using Stubs;
using Xunit;

namespace RALRITIA.Tests
{
    /// <summary>
    /// One web-service stand-in (stubs/BimServer) per test run, on a free 127.0.0.1 port, seeded from
    /// seed.json. NBSessionContext.SetServerConfig loads only once per process, so every test that talks
    /// to the service joins [Collection("BimServer")] and takes this fixture in its constructor.
    /// </summary>
    public class BimServerFixture : IDisposable
    {
        public BimServer Server { get; private set; }
        public string ConfigFile { get; private set; }

        public BimServerFixture()
        {
            Server = new BimServer(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.json"));
            Server.Start();
            ConfigFile = Path.Combine(Path.GetTempPath(), "server-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(ConfigFile, "{\"ServerAddress\":{\"ServerType\":{\"test\":\"" + Server.BaseUrl + "\"},\"IsUsed\":\"test\",\"URLVirtualPath\":\"/c/#\"},"
                + "\"NosUploadUrl\":\"" + Server.BaseUrl + "/nos\",\"AnalyticsUrl\":\"" + Server.BaseUrl + "/\"}");
            NBSessionContext.SetServerConfig(ConfigFile);
            Login();
        }

        /// <summary>Signs in again: a fresh token pair the stand-in knows, set as the client's tokens.</summary>
        public void Login()
        {
            var tokens = Server.Login();
            NBSessionContext.SetToken(tokens[0], tokens[1]);
        }

        public void Dispose()
        {
            Server.Stop();
            File.Delete(ConfigFile);
        }
    }

    [CollectionDefinition("BimServer")]
    public class BimServerCollection : ICollectionFixture<BimServerFixture>
    {
    }
}
