using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CadHost;
using DormeLix.Presenter.App;
using Newtonsoft.Json.Linq;
using RALRITIA.Connection;
using RALRITIA.UI.Analytics;
using RALRITIA.UI.Window;
using Xunit;

namespace RALRITIA.Tests
{
    /// <summary>
    /// Usage analytics (P10, D1): the hits as the web-service stand-in records them in its hits file. The
    /// plug-in's data files are moved aside while its windows are open (PresenterDataFixture).
    /// </summary>
    [Collection("BimServer")]
    public class AnalyticsTests : IClassFixture<PresenterDataFixture>
    {
        /// <summary>
        /// Shared with the other tests of the BimServer collection, which xUnit runs one after
        /// another; its Server gives the hits file read here.
        /// </summary>
        private readonly BimServerFixture f;

        public AnalyticsTests(BimServerFixture fixture, PresenterDataFixture data)
        {
            f = fixture;
        }

        /// <summary>
        /// The hits recorded so far (whole lines only: the stand-in may be writing one), oldest first. The file is
        /// shared for writing: under Mono a plain read would make the stand-in's append of a hit fail.
        /// </summary>
        JObject[] Recorded()
        {
            string text;
            using (var reader = new StreamReader(new FileStream(f.Server.HitsFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                text = reader.ReadToEnd();
            // The piece after the last '\n' is dropped: it is empty when the file ends with a
            // newline, and a half-written line otherwise. For "a\nb\nc" the split gives three
            // pieces and only a and b are parsed; an empty file gives one empty piece and so no
            // hits.
            var lines = text.Split('\n');
            return lines.Take(lines.Length - 1).Select(JObject.Parse).ToArray();
        }

        JObject[] Hits(Func<JObject, bool> match)
        {
            // Reads the file once without waiting, so it is used only after UploadSync calls,
            // whose hit is already recorded.
            return Recorded().Where(match).ToArray();
        }

        /// <summary>Waits (bounded) for a hit after the first `skip` ones: the windows send theirs in the background.</summary>
        bool WaitForHit(int skip, Func<JObject, bool> match)
        {
            // Re-reads the file up to 500 times, 20 ms apart, so about ten seconds at most; the
            // check after the loop gives the result, so a hit that arrives during the final pause
            // still counts.
            for (int i = 0; i < 500 && !Recorded().Skip(skip).Any(match); i++) System.Threading.Thread.Sleep(20);
            return Recorded().Skip(skip).Any(match);
        }

        [Fact]
        public void P10_TheWindowsAndTheHeartbeatSendTheirHitsWithTheCommonFields()
        {
            // A fresh folder holds a copy of the sample drawing, so the test never changes the one
            // next to the tests; the whole folder is deleted at the end.
            var dir = Path.Combine(Path.GetTempPath(), "p10-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var drawing = Path.Combine(dir, "sample.json");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CadHost", "sample.json"), drawing);
            var blocked = Path.Combine(dir, "blocked"); // a file where the output folder's parent should be
            File.WriteAllText(blocked, "");
            var cad = CadSystem.Open(drawing);
            // Hits counted before any window opens: the window and exception checks skip these, so
            // hits left by earlier tests can't satisfy them.
            int before = Recorded().Length;
            try
            {
                var plugin = Ui.Run(() => cad.LoadPlugin());
                var plot = Ui.Run(() => (PlotForm)plugin.BatchPrint());
                // Waits until the plot window's _loadding field turns false, that is until its
                // frames are loaded, before any button is used.
                Ui.WaitFor(() => !Ui.Field<bool>(plot, "_loadding"), "the frames");
                // Clicking button_setFilename brings up the print settings window; cancelling it
                // is enough for that window's screen-view and open hits.
                var click = Ui.Post(() => Ui.Field<Button>(plot, "button_setFilename").PerformClick());
                Ui.WaitFor(() => Ui.Open<PrintSettingForm>() != null, "the print settings window");
                Ui.Run(() => Ui.Field<Button>(Ui.Open<PrintSettingForm>(), "button_cancel").PerformClick());
                Ui.Done(click);

                // The output folder is set beneath the plain file made above, so it can't be
                // created; the exception hit checked at the end must report this as a
                // System.IO.IOException.
                Ui.Run(() => Ui.Field<TextBox>(plot, "textBox_outDir").Text = Path.Combine(blocked, "out"));
                click = Ui.Post(() => Ui.Field<Button>(plot, "button_print").PerformClick());
                // The first open form that is not a ToolFormBase is taken to be the message about
                // the folder; it is closed so that the print click can finish.
                Ui.WaitFor(() => Application.OpenForms.Cast<Form>().Any(w => !(w is ToolFormBase)), "the invalid-folder message");
                Ui.Run(() => Application.OpenForms.Cast<Form>().First(w => !(w is ToolFormBase)).Close());
                Ui.Done(click);
                Ui.Run(() => plot.Close());
                var smart = Ui.Run(() => plugin.SmartInsertFrame());
                Ui.Run(() => smart.Close()); // queued after the detection the window starts on loading

                var host = cad.Drawing.Host;
                // Fields every hit must carry: the app name, id and version, the MAC address as
                // client id, and the host's AcadVersion, AcadBit and SystemVersion in cd1 to cd3.
                Func<JObject, bool> common = h => (string)h["an"] == "RALRITIA" && (string)h["aid"] == AppHelper.AppId
                    && (string)h["av"] == AppHelper.AppVersion.ToString() && (string)h["cid"] == NBSessionContext.MacAddress
                    && (string)h["cd1"] == host.AcadVersion && (string)h["cd2"] == host.AcadBit && (string)h["cd3"] == host.SystemVersion;
                // The heartbeat is searched for from the first hit, not from before, so one sent
                // before this test started also counts.
                Assert.True(WaitForHit(0, h => (string)h["ec"] == "会话管理" && (string)h["ea"] == "心跳" && common(h)), "heartbeat");
                // Each name stands for one of the three windows opened above. For each, there must
                // be a screenview hit with that name and an event hit with that name as category
                // and 打开 as action.
                foreach (var screen in new[] { "批量打印", "打印设置", "智能识图" })
                {
                    Assert.True(WaitForHit(before, h => (string)h["t"] == "screenview" && (string)h["cd"] == screen && common(h)), screen);
                    Assert.True(WaitForHit(before, h => (string)h["t"] == "event" && (string)h["ec"] == screen && (string)h["ea"] == "打开" && common(h)), screen);
                }
                // The exception hit must be non-fatal (exf "0") and begin with the exception type.
                // It must be cut to exactly 150 characters and carry the stack trace on the same
                // line, with ">" before its "  at " frames, and hold no carriage return or line
                // feed.
                Assert.True(WaitForHit(before, h => (string)h["t"] == "exception" && common(h) && (string)h["exf"] == "0"
                    && ((string)h["exd"]).StartsWith("System.IO.IOException: ") && ((string)h["exd"]).Length == 150
                    && ((string)h["exd"]).Contains(">  at ") && ((string)h["exd"]).IndexOfAny(new[] { '\r', '\n' }) < 0));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void D1_DormeLixManagerEventReachesTheCollectorWithItsDefaults()
        {
            // A fresh GUID as the label lets Single pick out exactly this hit among all those in
            // the shared file.
            var label = Guid.NewGuid().ToString("N");
            new DormeLixManager.EventAnalyticsItem("批量打印", "打开", label).UploadSync();

            var hit = Hits(h => (string)h["el"] == label).Single();
            Assert.Equal("event", (string)hit["t"]);
            Assert.Equal("批量打印", (string)hit["ec"]);
            Assert.Equal("打开", (string)hit["ea"]);
            Assert.Equal("RALRITIA", (string)hit["an"]);
            // The expected version is that of the assembly holding the item type.
            Assert.Equal(typeof(DormeLixManager.EventAnalyticsItem).Assembly.GetName().Version.ToString(), (string)hit["av"]);
            Assert.Equal(NBSessionContext.MacAddress, (string)hit["cid"]);
            Assert.Equal("nbplugin", (string)hit["ds"]);
            Assert.Equal("1", (string)hit["v"]);
            Assert.Equal("1", (string)hit["na"]);
            // No value was given, so ev must be absent from the hit, not sent empty.
            Assert.Null(hit["ev"]);
        }

        /// <summary>An item that gives some of the common fields itself.</summary>
        class GivenFieldsItem : AnalyticsItemBase
        {
            public Dictionary<string, string> Data;

            protected override Dictionary<string, string> GetData()
            {
                // Returns a new copy on each call, so whatever is done with the returned
                // dictionary leaves Data unchanged.
                return new Dictionary<string, string>(Data);
            }
        }

        [Fact]
        public void EventFieldsAreLeftOutWhenBlankAndSentUntrimmedOtherwise()
        {
            var blank = Guid.NewGuid().ToString("N");
            // A category that is only a space and a null action both count as blank and are left
            // out of the hit, as is the value when none is given.
            new EventAnalyticsItem(" ", null, blank).UploadSync();
            var hit = Hits(h => (string)h["el"] == blank).Single();
            Assert.Null(hit["ec"]);
            Assert.Null(hit["ea"]);
            Assert.Null(hit["ev"]);

            var given = " " + Guid.NewGuid().ToString("N") + " ";
            // The spaces around the category and the label are kept as given, and the value 3 is
            // sent as the string "3".
            new EventAnalyticsItem(" 打印 ", "打开", given, 3).UploadSync();
            hit = Hits(h => (string)h["el"] == given).Single();
            Assert.Equal(" 打印 ", (string)hit["ec"]);
            Assert.Equal("3", (string)hit["ev"]);
        }

        [Fact]
        public void DefaultsFillOnlyTheFieldsAnItemLeavesOut()
        {
            // AppHelper.AcadInfo is static and supplies the default cd fields; it is swapped for
            // known values here and put back in the finally block, so other tests see the real
            // host.
            var host = AppHelper.AcadInfo;
            AppHelper.AcadInfo = new AcadInfo { AcadVersion = "2020", AcadBit = "x64", SystemVersion = "Windows 10" };
            try
            {
                var marker = Guid.NewGuid().ToString("N");
                new GivenFieldsItem
                {
                    // The item sets an, cid and cd1 itself; the defaults must not overwrite these,
                    // but must add cd2, cd3, aid and av.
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
            // An empty context adds no prefix, and true marks the hit fatal (exf "1"); the CR LF
            // and the space after it must come back as "->".
            new ExceptionAnalyticsItem(new InvalidOperationException(marker + "\r\n 第二行"), "", true).UploadSync();
            // The ?? "" covers hits that have no exd field, such as event hits.
            var hit = Hits(h => ((string)h["exd"] ?? "").Contains(marker)).Single();
            Assert.Equal("exception", (string)hit["t"]);
            Assert.Equal("System.InvalidOperationException: " + marker + "->第二行", (string)hit["exd"]);
            Assert.Equal("1", (string)hit["exf"]);

            marker = Guid.NewGuid().ToString("N");
            // With the context 出图 and the default flag (exf "0"), the text before the first 长 is
            // 54 characters: 出图: (3), System.Exception: (18), the 32-character marker and the ">"
            // from the line feed. The cut at 150 therefore keeps 96 of the 200 长.
            new ExceptionAnalyticsItem(new Exception(marker + "\n" + new string('长', 200)), "出图").UploadSync();
            hit = Hits(h => ((string)h["exd"] ?? "").Contains(marker)).Single();
            var exd = (string)hit["exd"];
            Assert.Equal(150, exd.Length);
            Assert.StartsWith("出图:System.Exception: " + marker + ">长", exd);
            Assert.Equal("0", (string)hit["exf"]);
        }
    }
}
