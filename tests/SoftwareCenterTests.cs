/*
 * Tests the software center: listing apps, app details, JSON dates and enterprise frame info. It
 * downloads installers through AppDownloadManager in several ways: synchronously, in the
 * background, cancelled then resumed, from a server that ignores Range, and from failing sources.
 * It then checks AppInfoEntry's status, red-dot and update rules. Each test instance gets its own
 * temp folder, removed in Dispose, and downloads are compared byte for byte with the object stored
 * on the fixture's server. The Manager helper supplies the TransferCreator that builds each
 * transfer; a manager without one downloads nothing.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using RALRITIA.Common.SoftwareCenter;
using RALRITIA.Connection;
using RALRITIA.Connection.FileTranse;
using Xunit;

namespace RALRITIA.Tests
{
    [Collection("BimServer")]
    public class SoftwareCenterTests : IDisposable
    {
        private readonly BimServerFixture f;
        private readonly NBSession session = new NBSession();
        /// <summary>
        /// xUnit creates a new instance for every test, so each test downloads into its own folder
        /// and none collide.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "software-" + Guid.NewGuid().ToString("N"));

        public SoftwareCenterTests(BimServerFixture fixture)
        {
            f = fixture;
        }

        public void Dispose()
        {
            // The recursive delete removes partial and finished downloads alike.
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }

        static bool WaitFor(Func<bool> condition)
        {
            // Polls every 10 ms up to 1000 times, about ten seconds in all, then returns the
            // condition's final value so a late success still counts.
            for (int i = 0; i < 1000 && !condition(); i++) Thread.Sleep(10);
            return condition();
        }

        static AppDownloadManager Manager(int blockSize = NosHttpDownloadFile.CNS_DefaultBlockSize)
        {
            // The factory receives each download's URL and target path, and the block size is
            // passed through so a test can choose small blocks.
            return new AppDownloadManager { TransferCreator = (url, path) => new NosHttpDownloadFile(url, path, 0) { BlockSize = blockSize } };
        }

        string Touch(string name)
        {
            Directory.CreateDirectory(dir);
            var path = Path.Combine(dir, name);
            // An empty file is enough, because the status rules below only depend on whether the
            // installer and uninstaller paths exist.
            File.WriteAllText(path, "");
            return path;
        }

        [Fact]
        public void L9_AppsAreListedAndAnAppsInstallerDownloads()
        {
            var apps = session.GetApps(0, 10);
            Assert.Equal(3, apps.Total);
            var app = apps.Apps.Single(a => a.Name == "批量打图");
            var detail = session.GetAppDetailInfo(app.Id, app.Version);
            Assert.Equal("2.1.0", detail.Version);
            var utc8 = JsonConvert.SerializeObject(new AppInfoDto { CreationTime = new DateTime(2024, 1, 2, 8, 0, 0), LastModify = new DateTime(2024, 1, 2, 8, 0, 0) });
            // Serializing 2024-01-02 08:00 gives createTs 1704153600000 ms, which is 2024-01-02
            // 00:00 UTC, so the time is treated as UTC+8.
            Assert.Equal(new object[] { 1704153600000L, new DateTime(2024, 1, 2, 8, 0, 0) }, new object[] { (long)Newtonsoft.Json.Linq.JObject.Parse(utc8)["createTs"], JsonConvert.DeserializeObject<AppInfoDto>(utc8).LastModify }); // UTC+8 read back as written
            var frame = session.GetAppEnterpriseFrame("enp-01");
            Assert.True(frame.Enabled);
            // The enterprise frame's download link points into the fixture server's object
            // storage.
            Assert.StartsWith(f.Server.BaseUrl + "/nos/", frame.DownloadUrl);

            var expected = f.Server.Objects["software/plot-2.1.0.exe"];
            var manager = Manager();
            // With false the call returns only after the transfer has ended, and the missing
            // "sync" folder is created along the way.
            var sync = manager.Download(detail.Link, Path.Combine(dir, "sync", "setup.exe"), false);
            Assert.True(sync.Success);
            Assert.Equal(expected, File.ReadAllBytes(Path.Combine(dir, "sync", "setup.exe")));
            var background = manager.Download(detail.Link, Path.Combine(dir, "async", "setup.exe"), true);
            // A background download is registered under its TaskId, a Guid string, and can be
            // reached through the indexer.
            Assert.Same(background, manager[Guid.Parse(background.TaskId)]);
            Assert.True(WaitFor(() => background.Success));
            Assert.Equal(expected, File.ReadAllBytes(Path.Combine(dir, "async", "setup.exe")));

            var entry = new AppInfoEntry { Id = app.Id, Version = detail.Version, DownloadUrl = detail.Link, InstalledVersion = "2.0.0",
                InstallerPath = Touch("setup.exe"), UninstallerPath = Touch("uninst.exe") };
            // Both paths exist and InstalledVersion 2.0.0 is below 2.1.0, so the status is
            // Upgradable.
            entry.ComputeStatus();
            Assert.Equal(AppStatus.Upgradable, entry.Status);
            Assert.True(entry.NeedUpdate(new Version(entry.InstalledVersion)));
        }

        [Fact]
        public void CancelledDownloadStopsAndResumesWithTheSameBytes()
        {
            var link = session.GetAppDetailInfo("app-plot", null).Link;
            var expected = f.Server.Objects["software/plot-2.1.0.exe"];
            var path = Path.Combine(dir, "setup.exe");

            // Small blocks make the transfer slow enough to be cancelled half way.
            var manager = Manager(1024);
            var first = manager.Download(link, path, true);
            // Waiting until some bytes have moved makes sure the cancel hits a transfer that is
            // already under way.
            Assert.True(WaitFor(() => first.Transfer.Offset > 0));
            manager.CancelDownload(Guid.Parse(first.TaskId));
            Assert.True(WaitFor(() => !first.Transfer.IsRunning));
            Assert.True(first.Canceled);
            Assert.False(first.Success);
            var partial = new FileInfo(path).Length;
            // The partial file holds at least one byte but less than the whole object.
            Assert.InRange(partial, 1, expected.Length - 1);

            // A new manager with default blocks continues from the partial file, and the result
            // equals the object byte for byte.
            var resumed = Manager().Download(link, path, false);
            Assert.True(resumed.Success);
            Assert.Equal(expected, File.ReadAllBytes(path));

            // A file already complete is left as it is and counts as downloaded.
            var again = Manager().Download(link, path, false);
            Assert.True(again.Success);
            Assert.Equal(expected, File.ReadAllBytes(path));
        }

        [Fact]
        public void ResumeFromAServerThatIgnoresRangeStartsTheFileAgain()
        {
            var body = Enumerable.Range(0, 5000).Select(i => (byte)i).ToArray();
            // Binding to port 0 lets the system choose a free port, which is read and then
            // released for the HttpListener to take.
            var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            var url = "http://127.0.0.1:" + ((System.Net.IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            using (var listener = new System.Net.HttpListener())
            {
                // Answers the length probe and the resumed GET with 200 and the whole body, whatever its Range.
                listener.Prefixes.Add(url);
                listener.Start();
                // Errors are swallowed, and the thread is a background thread, so a request that
                // never arrives cannot hold up the test run.
                new Thread(() => { for (int n = 0; n < 2; n++) try { var c = listener.GetContext(); c.Response.ContentLength64 = body.Length; c.Response.OutputStream.Write(body, 0, body.Length); c.Response.Close(); } catch { } }) { IsBackground = true }.Start();
                Directory.CreateDirectory(dir);
                var path = Path.Combine(dir, "setup.exe");
                // The first 1000 bytes are already on disk, as after an interrupted download.
                File.WriteAllBytes(path, body.Take(1000).ToArray());
                Assert.True(Manager().Download(url + "setup.exe", path, false).Success);
                // The file equals the 5000-byte body, not the old 1000 bytes followed by it. So
                // the download started over once the server ignored the range.
                Assert.Equal(body, File.ReadAllBytes(path));
            }
        }

        [Fact]
        public void FailedDownloadReadsAsCancelledAndNoCreatorMeansNoDownload()
        {
            var link = session.GetAppDetailInfo("app-old", null).Link;
            var path = Path.Combine(dir, "old.exe");
            Directory.CreateDirectory(dir);
            // A local file one byte longer than the object cannot be resumed, and the download
            // ends as cancelled rather than successful.
            File.WriteAllBytes(path, new byte[f.Server.Objects["software/old-0.9.1.exe"].Length + 1]);
            var tooLong = Manager().Download(link, path, false);
            Assert.True(tooLong.Canceled);
            Assert.False(tooLong.Success);

            // A missing object likewise ends as cancelled.
            var missing = Manager().Download(f.Server.ObjectUrl("software/none.exe"), Path.Combine(dir, "none.exe"), false);
            Assert.True(missing.Canceled);
            Assert.False(missing.Success);

            var manager = new AppDownloadManager();
            // With no TransferCreator, Download returns null and creates no file, and cancelling
            // an unknown id does not throw.
            Assert.Null(manager.Download(link, Path.Combine(dir, "x.exe"), false));
            manager.CancelDownload(Guid.NewGuid());
            Assert.False(File.Exists(Path.Combine(dir, "x.exe")));
        }

        [Fact]
        public void StatusComesFromInstalledFilesAndVersionText()
        {
            var entry = new AppInfoEntry { Version = "2.1.0", RedDotVersion = "2.0.0", InstalledVersion = "2.1.0", InstallerPath = Touch("setup.exe"), UninstallerPath = Path.Combine(dir, "uninst.exe") };
            entry.ComputeStatus();
            // Without an uninstaller the entry counts as not installed, and no red dot is shown
            // even though RedDotVersion is set.
            Assert.Equal(AppStatus.NotInstall, entry.Status);
            Assert.False(entry.HasRedDot);

            entry.UninstallerPath = Touch("uninst.exe");
            entry.ComputeStatus();
            Assert.Equal(AppStatus.Installed, entry.Status);
            // Once the entry is installed at 2.1.0, the red dot appears against RedDotVersion
            // 2.0.0.
            Assert.True(entry.HasRedDot);
            entry.InstalledVersion = "3.0.0";
            entry.ComputeStatus();
            Assert.Equal(AppStatus.Upgradable, entry.Status);

            // BeginAction moves the status into the matching in-progress state, and NoAction
            // leaves the current state as it is.
            entry.BeginAction(InstallAction.Upgrade);
            Assert.Equal(AppStatus.Upgrading, entry.Status);
            entry.BeginAction(InstallAction.NoAction);
            Assert.Equal(AppStatus.Upgrading, entry.Status);
        }

        [Fact]
        public void UpdateIsNeededOnlyForALowerMajorMinorBuild()
        {
            var entry = new AppInfoEntry { Version = "1.3" };
            Assert.True(entry.NeedUpdate(new Version("1.2.9")));
            Assert.False(entry.NeedUpdate(new Version("1.3")));
            Assert.False(entry.NeedUpdate(new Version("1.3.0.7")));
            entry.Version = "1.3.2.1";
            Assert.False(entry.NeedUpdate(new Version("1.3.2.0")));
            Assert.False(entry.NeedUpdate(new Version("1.4")));
        }
    }
}
