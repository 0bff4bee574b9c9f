using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using RALRITIA.Connection;
using Xunit;

namespace RALRITIA.Tests
{
    /// <summary>Usage analytics (P10, D1): the hits as the web-service stand-in records them in its hits file.</summary>
    [Collection("BimServer")]
    public class AnalyticsTests
    {
        private readonly BimServerFixture f;

        public AnalyticsTests(BimServerFixture fixture)
        {
            f = fixture;
        }

        /// <summary>The recorded hits that match, read from the stand-in's hits file.</summary>
        JObject[] Hits(Func<JObject, bool> match)
        {
            return File.ReadAllLines(f.Server.HitsFile).Select(JObject.Parse).Where(match).ToArray();
        }

        [Fact]
        public void D1_DormeLixManagerEventReachesTheCollectorWithItsDefaults()
        {
            var label = Guid.NewGuid().ToString("N");
            new DormeLixManager.EventAnalyticsItem("批量打印", "打开", label).UploadSync();

            var hit = Hits(h => (string)h["el"] == label).Single();
            Assert.Equal("event", (string)hit["t"]);
            Assert.Equal("批量打印", (string)hit["ec"]);
            Assert.Equal("打开", (string)hit["ea"]);
            Assert.Equal("RALRITIA", (string)hit["an"]);
            Assert.Equal(typeof(DormeLixManager.EventAnalyticsItem).Assembly.GetName().Version.ToString(), (string)hit["av"]);
            Assert.Equal(NBSessionContext.MacAddress, (string)hit["cid"]);
            Assert.Equal("nbplugin", (string)hit["ds"]);
            Assert.Equal("1", (string)hit["v"]);
            Assert.Equal("1", (string)hit["na"]);
            Assert.Null(hit["ev"]);
        }
    }
}
