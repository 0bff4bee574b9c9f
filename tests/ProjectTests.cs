/*
 * Drives NBSession against the server of the shared BimServer fixture. It covers project and
 * enterprise queries, the folder and file-version life cycle, parsing of the CSV resource tree,
 * version-based change detection, argument checks, server refusals and token renewal. Tests create
 * their own uniquely named folders and delete them afterwards, so the seeded resources p1, r-note,
 * r-arch and r-plan stay as they are for other tests. AnswerOnce makes the server send one crafted
 * reply to the next tree request. The token test expires the session token, then logs in again at
 * the end so later tests start with a valid session.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using RALRITIA.Common;
using RALRITIA.Common.FileTranse;
using RALRITIA.Connection;
using Xunit;

namespace RALRITIA.Tests
{
    [Collection("BimServer")]
    public class ProjectTests
    {
        private readonly BimServerFixture f;
        private readonly NBSession session = new NBSession();
        /// <summary>
        /// These are the ticks of 1970-01-01 UTC. A tree time column reads back as this value plus
        /// the column's number, so expected times are written relative to it.
        /// </summary>
        private static readonly long Ticks1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).Ticks;

        public ProjectTests(BimServerFixture fixture)
        {
            f = fixture;
        }

        /// <summary>
        /// A null version asks for the full tree every time, so the call must return true; only the
        /// list is kept, and role and version are discarded.
        /// </summary>
        private List<SResource> Tree(string prjId = "p1")
        {
            List<SResource> list;
            int role;
            string version = null;
            Assert.True(session.GetSResources(prjId, out list, out role, ref version));
            return list;
        }

        /// <summary>
        /// A null pResId creates the folder at the project root, whose parent then reads back as
        /// the project id "p1". Both local times are taken as UTC ticks at the moment of the call.
        /// </summary>
        private CreateFolderParameter Folder(string name, string pResId = null)
        {
            return new CreateFolderParameter { prjId = "p1", pResId = pResId, resName = name, localCreateTime = DateTime.UtcNow.Ticks, localModifyTime = DateTime.UtcNow.Ticks };
        }

        /// <summary>Token, object upload, UpdateFile: what a client does to add a file version.</summary>
        private Resource Upload(string pResId, string resId, string name, string text)
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            File.WriteAllText(file, text);
            try
            {
                var size = new FileInfo(file).Length;
                // The token is requested for the file's exact byte size. A null resId asks for a
                // new file, while an existing resId asks for a new version of that file.
                var token = session.GetNOSFileToken(new UploadChecksumParameter { prjId = "p1", pResId = pResId, resId = resId, resName = name, resSize = size });
                // The bytes go to object storage under the token's object key before the resource
                // is told about them.
                using (var upload = new NosHttpUploadFile(NBSessionContext.NosUploadUrl, token.Object, token.token, file)) upload.Transfer();
                // UpdateFile registers the uploaded object as the file's version, using the resId
                // and versionId from the token. For a new file that resId replaces the null passed
                // in.
                return session.UpdateFile(new UpdateFileParameter
                {
                    prjId = "p1", pResId = pResId, resId = token.resId, resName = name, resSize = size, @object = token.Object,
                    versionId = long.Parse(token.versionId), localCreateTime = DateTime.UtcNow.Ticks, localModifyTime = DateTime.UtcNow.Ticks,
                });
            }
            finally
            {
                // The temporary file is removed even when a step throws.
                File.Delete(file);
            }
        }

        private static string Md5(string text)
        {
            // Produces the lowercase hex MD5 of the text's UTF-8 bytes, the form the server's md5
            // fields are compared against.
            using (var md5 = MD5.Create()) return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "").ToLowerInvariant();
        }

        [Fact]
        public void L3_ProjectsMembersSizeAndEnterprisesComeBack()
        {
            // Normal and archived projects are listed separately: p1 is the only normal project,
            // and the archived one is identified by its title.
            Assert.Equal(new[] { "p1" }, session.GetProjects(ProjectStatus.Normal).Select(p => p.prjId));
            Assert.Equal(new[] { "旧厂房改造" }, session.GetProjects(ProjectStatus.Archived).Select(p => p.prjTitle));
            var project = session.GetPrjectInfo("p1");
            Assert.Equal("综合楼", project.prjTitle);
            Assert.Equal("张工", project.author.trueName);
            Assert.Equal(1, project.memberInfo.roleCd);
            Assert.Equal(1700000000000, project.createTs.ToLong());
            Assert.Equal(new[] { "u1001", "u1002" }, session.GetProjectMember("p1").Select(u => u.userId));
            Assert.True(session.GetProjectSize() > 0);

            var enterprise = session.GetEnterpriseInfo(project.enpId);
            Assert.Equal("示例设计院", enterprise.enpNm);
            // Paging with start "2" and pageSize "2" over 3 members leaves one member, 王工, on that
            // page.
            var page = session.GetEnterpriseMembers(new EnterpriseMembersParam { enpId = "e1", start = "2", pageSize = "2", orderKey = "createTs", turn = "asc" });
            Assert.Equal("3", page.total);
            Assert.Equal("王工", page.list.Single().trueName);
            // The keyword matches one member, whose project list holds both the normal and the
            // archived project.
            Assert.Equal(new[] { "综合楼", "旧厂房改造" }, session.GetEnterpriseMembers(new EnterpriseMembersParam { enpId = "e1", keyWord = "zhang" }).list.Single().enpPrjList.Select(p => p.prjTitle));
            Assert.Equal(new[] { "e1", "e2" }, session.GetEnterpriseAll(new GetEnterpriseAllParam()).Select(e => e.enpInfo.enpId));
            // isOwner narrows the two enterprises to one, in which the user's role is "0".
            Assert.Equal("0", session.GetEnterpriseAll(new GetEnterpriseAllParam { isOwner = true }).Single().role);
            Assert.Equal("u1004", session.GetEnterpriseMemberPromot(new EnterpriseMemberPromotParam { keyWord = "赵" }).Single().userId);
        }

        [Fact]
        public void L4_FoldersAndFileVersionsChangeTheTreeAndAreReadBack()
        {
            string version = null;
            List<SResource> tree;
            int role;
            // This first read with a null version records the current version. The read near the
            // end passes it back and must then report a change.
            Assert.True(session.GetSResources("p1", out tree, out role, ref version));

            var folder = session.CreateFolder(Folder("L4-" + Guid.NewGuid().ToString("N")));
            var target = session.CreateFolder(Folder("L4-目标-" + Guid.NewGuid().ToString("N")));
            // Because the folder is created at the root, its parent is the project id.
            Assert.Equal("p1", folder.pResId);
            Assert.Equal("图纸", session.RenameResource(new RenameParameter { prjId = "p1", resId = folder.resId, resName = "图纸" }).resName);
            // Moving reparents the folder under target, and the result has one entry, for the
            // moved folder.
            var moved = session.MoveResource(new MoveParameter { prjId = "p1", targetPResId = target.resId, resIds = new[] { folder.resId } });
            Assert.Equal(folder.resId, moved.Single().resId);
            var resource = new ResourceParameter { prjId = "p1", resId = folder.resId };
            // Locking records the session's user u1001 as locker in the tree. Unlocking clears it
            // again, which the final tree read checks.
            Assert.True(session.LockResource(resource, true));
            Assert.Equal("u1001", Tree().Single(r => r.resId == folder.resId).locker);
            Assert.True(session.LockResource(resource, false));

            // A null resId creates the file. The second upload passes that file's resId and so
            // adds version 2 rather than a second file.
            var first = Upload(folder.resId, null, "图纸.dwg", "第一版");
            var second = Upload(folder.resId, first.resId, "图纸.dwg", "第二版，更长");
            Assert.Equal(2, second.versionId);
            // History lists versions newest first.
            Assert.Equal(new[] { 2, 1 }, session.GetFileHistory("p1", first.resId).Select(v => v.version));
            Assert.Equal(Md5("第二版，更长"), session.GetFileChecksum("p1", first.resId).md5);
            var synced = session.GetResourceSync("p1", first.resId);
            // The sync info reports the latest version, the byte size of its UTF-8 text and the
            // folder as parent.
            Assert.Equal(new object[] { 2, (long)Encoding.UTF8.GetByteCount("第二版，更长"), folder.resId }, new object[] { synced.versionId, synced.size, synced.pResId });
            // Copying a Resource that has no children leaves childrenResources null, while md5,
            // prsId and lastOptUser carry over.
            var leaf = new Resource(new Resource { prjId = "p1", resId = first.resId, md5 = synced.md5, prsId = "s1", lastOptUser = new UserInfoTiny { userId = "u1001" } }); // no children, role or paths
            Assert.Equal(new object[] { Md5("第二版，更长"), "s1", "u1001", null }, new object[] { leaf.md5, leaf.prsId, leaf.lastOptUser.userId, leaf.childrenResources });
            using (var web = new WebClient { Encoding = Encoding.UTF8 })
            {
                // Without a version the URL serves the latest content; passing "1" as the last
                // argument serves the first version instead.
                Assert.Equal("第二版，更长", web.DownloadString(session.GetURLOfFile("p1", first.resId)));
                Assert.Equal("第一版", web.DownloadString(session.GetURLOfFile("p1", first.resId, BIMScene.Business, null, "1")));
            }
            long modified = new DateTime(2024, 1, 2, 0, 0, 0, DateTimeKind.Utc).Ticks;
            Assert.True(session.SyncResourceModifyTime(new ResourceTimeParameter { resId = first.resId, localModifyTime = modified }));

            // Passing back the earlier version returns true because the tree changed. The list now
            // reflects the rename, the move, the unlock, both uploads and the pushed time.
            Assert.True(session.GetSResources("p1", out tree, out role, ref version));
            var dir = tree.Single(r => r.resId == folder.resId);
            Assert.Equal(new[] { "图纸", target.resId, null }, new[] { dir.resName, dir.pResId, dir.locker });
            var file = tree.Single(r => r.resId == first.resId);
            // The pushed local modify time comes back unchanged as localModifyTs.
            Assert.Equal(new object[] { folder.resId, 2, Md5("第二版，更长"), modified }, new object[] { file.pResId, file.version, file.md5, file.localModifyTs });

            // Deleting the target folder takes the moved folder and its file with it.
            session.DeleteResource(new MultiResourceParameter { prjId = "p1", resIds = new[] { target.resId } });
            Assert.DoesNotContain(Tree(), r => r.resId == target.resId || r.resId == folder.resId || r.resId == first.resId);
        }

        [Fact]
        public void TheCsvTreeIsParsedByItsHeaderWithQuotedNamesLocksTimesAndRootParents()
        {
            // r-note's name contains a comma, so it must come through a quoted CSV field without
            // being split. Its lock columns fill locker, MAC and platform.
            var note = Tree().Single(r => r.resId == "r-note");
            Assert.Equal(new object[] { "说明,备注.txt", "p1", ResourceType.File, "u1002", "00-11-22-33-44-55", "pc", 1 },
                new object[] { note.resName, note.pResId, note.resType, note.locker, note.lockerMac, note.lockerPlatform, note.roleCd });
            // The note's time reads as Ticks1970 plus the value in its column.
            Assert.Equal(Ticks1970 + 17000001000000000, note.localModifyTs);
            // A nested resource keeps its real parent, while resources at the root get the project
            // id.
            Assert.Equal("r-arch", Tree().Single(r => r.resId == "r-plan").pResId);

            List<SResource> list;
            int role;
            string version = null;
            // The crafted CSV names its columns only in the header, in an arbitrary order. Its
            // single row leaves lo, m and p empty, and the body ends with a blank line.
            f.Server.AnswerOnce("/v1/api/pc/project/resource/all", 200,
                "{\"code\":0,\"result\":{\"version\":\"7\",\"prjRoleCd\":\"2\",\"data\":\"v,lo,m,rc,lc,lm,a,s,t,n,p,r\\r\\n3,,,2,0,10000000,0,5,4,a.txt,,x1\\r\\n\\r\\n\"}}");
            // Traced through the row: v=3 gives version 3 and s=5 gives size 5, while n and r give
            // the name and id. The empty p becomes the queried project p9, and lm=10000000 becomes
            // Ticks1970 + 10000000. The reply's version "7" and prjRoleCd "2" fill the ref and out
            // values, and the blank line adds no row.
            Assert.True(session.GetSResources("p9", out list, out role, ref version));
            var row = list.Single();
            Assert.Equal(new object[] { "x1", "p9", "a.txt", 3, 5L, 0L, Ticks1970 + 10000000, "7", 2 },
                new object[] { row.resId, row.pResId, row.resName, row.version, row.size, row.localCreateTs, row.localModifyTs, version, role });
            // An empty lo column gives an empty lockedOperators list, not null.
            Assert.Empty(row.lockedOperators);

            f.Server.AnswerOnce("/v1/api/pc/project/resource/all", 200, "{\"code\":0,\"result\":{\"version\":\"8\",\"prjRoleCd\":\"1\",\"data\":\"r,p\\r\\nonly-one\"}}");
            // A header of two columns followed by a row with one value is rejected.
            Assert.Equal("csv string partial count error", Assert.Throws<Exception>(() => session.GetSResources("p9", out list, out role, ref version)).Message);
            f.Server.AnswerOnce("/v1/api/pc/project/resource/all", 200, "{\"code\":0,\"result\":{\"version\":\"9\",\"prjRoleCd\":\"1\",\"data\":\" \"}}");
            // Whitespace-only data is rejected as empty, yet the reply's version "9" has already
            // been stored into version before the throw.
            Assert.Equal("csv string empty", Assert.Throws<Exception>(() => session.GetSResources("p9", out list, out role, ref version)).Message);
            Assert.Equal("9", version);
        }

        [Fact]
        public void AnUnchangedTreeAnswersFalseAndKeepsItsVersionUntilAChange()
        {
            List<SResource> list;
            int role;
            string version = null;
            Assert.True(session.GetSResources("p1", out list, out role, ref version));
            var known = version;
            // Passing back the current version with nothing changed returns false. The version
            // stays, the list is empty and role is 0.
            Assert.False(session.GetSResources("p1", out list, out role, ref version));
            Assert.Equal(new object[] { known, 0, 0 }, new object[] { version, list.Count, role });

            // Pushing a new modify time onto r-arch counts as a change, so the next read returns
            // true with a new version.
            Assert.True(session.SyncResourceModifyTime(new ResourceTimeParameter { resId = "r-arch", localModifyTime = DateTime.UtcNow.Ticks }));
            Assert.True(session.GetSResources("p1", out list, out role, ref version));
            Assert.NotEqual(known, version);
            Assert.Equal(1, role);
        }

        [Fact]
        public void MissingParametersAreRefusedBeforeAnyRequestAndServiceRefusalsRaiseBIMException()
        {
            List<SResource> list;
            int role;
            string version = "5";
            // Null or empty ids and null parameter objects are refused with ArgumentNullException
            // or ArgumentException before any request goes out.
            Assert.Throws<ArgumentNullException>(() => session.GetSResources(null, out list, out role, ref version));
            Assert.Throws<ArgumentException>(() => session.GetPrjectInfo(""));
            Assert.Throws<ArgumentNullException>(() => session.GetFileHistory("p1", null));
            Assert.Throws<ArgumentException>(() => session.GetURLOfFile("p1", ""));
            Assert.Throws<ArgumentNullException>(() => session.CreateFolder(null));
            Assert.Throws<ArgumentNullException>(() => session.GetEnterpriseAll(null));

            var name = "重名-" + Guid.NewGuid().ToString("N");
            var folder = session.CreateFolder(Folder(name));
            Assert.Equal(ResourceType.Folder, folder.resType);
            // A second folder with the same name in the same place raises a BIMException flagged
            // as a duplicate.
            Assert.True(Assert.Throws<BIMException>(() => session.CreateFolder(Folder(name))).duplicateException);
            // r-note is locked by another user, so renaming it is refused with
            // FILE_RESOURCE_LOCKED.
            Assert.Equal(BIMResponseCode.FILE_RESOURCE_LOCKED, Assert.Throws<BIMException>(() => session.RenameResource(new RenameParameter { prjId = "p1", resId = "r-note", resName = "x.txt" })).ResponseCode);
            // The session user is not a member of p3, so asking for its info is refused.
            Assert.Equal(BIMResponseCode.PROJECT_USER_NOT_IN_PRJ, Assert.Throws<BIMException>(() => session.GetPrjectInfo("p3")).ResponseCode);
            // An unknown file yields a checksum whose md5 is null rather than an exception.
            Assert.Null(session.GetFileChecksum("p1", "no-such-file").md5);
            session.DeleteResource(new MultiResourceParameter { prjId = "p1", resIds = new[] { folder.resId } });
        }

        [Fact]
        public void AMoveCanRenameAndEnterpriseListsSurviveAnExpiredToken()
        {
            var folder = session.CreateFolder(Folder("移-" + Guid.NewGuid().ToString("N")));
            var into = session.CreateFolder(Folder("入-" + Guid.NewGuid().ToString("N")));
            // targetResNames renames each moved resource in the same call, and the result is
            // looked up by the folder's resId.
            var moved = session.MoveResource(new MoveParameter { prjId = "p1", targetPResId = into.resId, resIds = new[] { folder.resId }, targetResNames = new[] { "改名后" } });
            Assert.Equal("改名后", moved[folder.resId].resName);
            // Deleting the destination folder removes the moved folder too.
            session.DeleteResource(new MultiResourceParameter { prjId = "p1", resIds = new[] { into.resId } });

            HeartBeatLoop.Run(); // as the program runs: the 15012 retry then takes the renewed tokens at once
            try
            {
                // The test waits up to ten seconds for the heartbeat to report OnLine before any
                // token is expired.
                Assert.True(SpinWait.SpinUntil(() => HeartBeatLoop.LastStatus == HeartBeatLoop.HeartBeatStatus.OnLine, 10000));
                // Each time the server expires the current token, the next enterprise call must
                // still return its full result: two enterprises, then one promoted member.
                f.Server.Expire(NBSessionContext.CurrentToken);
                Assert.Equal(2, session.GetEnterpriseAll(new GetEnterpriseAllParam()).Count);
                f.Server.Expire(NBSessionContext.CurrentToken);
                Assert.Single(session.GetEnterpriseMemberPromot(new EnterpriseMemberPromotParam { keyWord = "李" }));
            }
            finally
            {
                // Stopping the loop and logging in again restores a valid session for the other
                // tests that share the fixture.
                HeartBeatLoop.Stop();
                f.Login();
            }
        }
    }
}
