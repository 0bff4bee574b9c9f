using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DormeLix.Presenter.App;
using Newtonsoft.Json.Linq;
using RALRITIA.Connection;
using RALRITIA.UI.Analytics;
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

        /// <summary>An item that gives some of the common fields itself.</summary>
        class GivenFieldsItem : AnalyticsItemBase
        {
            public Dictionary<string, string> Data;

            protected override Dictionary<string, string> GetData()
            {
                return new Dictionary<string, string>(Data);
            }
        }

        [Fact]
        public void EventFieldsAreLeftOutWhenBlankAndSentUntrimmedOtherwise()
        {
            var blank = Guid.NewGuid().ToString("N");
            new EventAnalyticsItem(" ", null, blank).UploadSync();
            var hit = Hits(h => (string)h["el"] == blank).Single();
            Assert.Null(hit["ec"]);
            Assert.Null(hit["ea"]);
            Assert.Null(hit["ev"]);

            var given = " " + Guid.NewGuid().ToString("N") + " ";
            new EventAnalyticsItem(" 打印 ", "打开", given, 3).UploadSync();
            hit = Hits(h => (string)h["el"] == given).Single();
            Assert.Equal(" 打印 ", (string)hit["ec"]);
            Assert.Equal("3", (string)hit["ev"]);
        }

        [Fact]
        public void DefaultsFillOnlyTheFieldsAnItemLeavesOut()
        {
            var host = AppHelper.AcadInfo;
            AppHelper.AcadInfo = new AcadInfo { AcadVersion = "2020", AcadBit = "x64", SystemVersion = "Windows 10" };
            try
            {
                var marker = Guid.NewGuid().ToString("N");
                new GivenFieldsItem
                {
                    Data = new Dictionary<string, string> { { "t", "event" }, { "el", marker }, { "an", "给定" }, { "cid", "given-cid" }, { "cd1", "given-cd1" } }
                }.UploadSync();

                var hit = Hits(h => (string)h["el"] == marker).Single();
                Assert.Equal("给定", (string)hit["an"]);
                Assert.Equal("given-cid", (string)hit["cid"]);
                Assert.Equal("given-cd1", (string)hit["cd1"]);
                Assert.Equal("x64", (string)hit["cd2"]);
                Assert.Equal("Windows 10", (string)hit["cd3"]);
                Assert.Equal(AppHelper.AppId, (string)hit["aid"]);
                Assert.Equal(AppHelper.AppVersion.ToString(), (string)hit["av"]);
            }
            finally
            {
                AppHelper.AcadInfo = host;
            }
        }

        [Fact]
        public void ExceptionTextIsFlattenedPrefixedWithItsNameAndCutAt150()
        {
            var marker = Guid.NewGuid().ToString("N");
            new ExceptionAnalyticsItem(new InvalidOperationException(marker + "\r\n 第二行"), "", true).UploadSync();
            var hit = Hits(h => ((string)h["exd"] ?? "").Contains(marker)).Single();
            Assert.Equal("exception", (string)hit["t"]);
            Assert.Equal("System.InvalidOperationException: " + marker + "->第二行", (string)hit["exd"]);
            Assert.Equal("1", (string)hit["exf"]);

            marker = Guid.NewGuid().ToString("N");
            new ExceptionAnalyticsItem(new Exception(marker + "\n" + new string('长', 200)), "出图").UploadSync();
            hit = Hits(h => ((string)h["exd"] ?? "").Contains(marker)).Single();
            var exd = (string)hit["exd"];
            Assert.Equal(150, exd.Length);
            Assert.StartsWith("出图:System.Exception: " + marker + ">长", exd);
            Assert.Equal("0", (string)hit["exf"]);
        }
    }
}
