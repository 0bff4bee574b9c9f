using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using RALRITIA.Common.FileTranse;
using RALRITIA.Connection;
using Stubs;
using Xunit;

namespace RALRITIA.Tests
{
    [Collection("BimServer")]
    public class ApprovalTests
    {
        private readonly BimServerFixture f;
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so every test gets its own
        /// session object.
        /// </summary>
        private readonly NBSession session = new NBSession();

        public ApprovalTests(BimServerFixture fixture)
        {
            f = fixture;
        }

        /// <summary>Writes the bytes to a temporary file and uploads it with the library's NosHttpUploadFile.</summary>
        static void Upload(INOSToken token, byte[] data)
        {
            // The upload goes from a file on disk, so the bytes are written to a temporary file,
            // which is deleted whether or not the transfer succeeds.
            var file = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(file, data);
                // token.Object names the object to write and token.token authorises the transfer;
                // both come from the earlier token call.
                using (var upload = new NosHttpUploadFile(NBSessionContext.NosUploadUrl, token.Object, token.token, file)) upload.Transfer();
            }
            finally
            {
                File.Delete(file);
            }
        }

        static bool WaitFor(Func<bool> condition)
        {
            // Polls every 10 ms up to 1000 times, about ten seconds, then gives the condition's
            // final value.
            for (int i = 0; i < 1000 && !condition(); i++) Thread.Sleep(10);
            return condition();
        }

        static string Md5(byte[] data)
        {
            // Lowercase hex of the 16-byte hash with BitConverter's dashes removed, so always 32
            // characters.
            using (var md5 = MD5.Create()) return BitConverter.ToString(md5.ComputeHash(data)).Replace("-", "").ToLowerInvariant();
        }

        [Fact]
        public void L5_ApprovalsListDetailDrawResultRemindersSignaturesAndFlowStatistics()
        {
            // With a page size of 1, p1's undrawn list reports two approvals: prs2 comes first and
            // prs1 on the next page, and each carries its project's title.
            var page = session.GetUnsignedList(PageType.Undraw, 0, 1, "p1");
            Assert.Equal(2, page.Total);
            var item = Assert.Single(page);
            Assert.Equal("prs2", item.prsId);
            Assert.Equal("综合楼", item.ProjectTitle);
            Assert.Equal("prs1", session.GetUnsignedList(PageType.Undraw, 1, 1, "p1").Single().prsId);
            // The counts are kept so that later checks test changes by one, and the test holds
            // whatever numbers the server starts with.
            int undraw = session.GetSignatureCount(ApprovalDrawStatus.Undraw), drawn = session.GetSignatureCount(ApprovalDrawStatus.Drawn);

            var detail = session.GetApprovalDetail("p1", "prs1");
            Assert.Equal("结构施工图审批", detail.prsInfo.prsTitle);
            Assert.Equal("李工", detail.prsInfo.startUser.trueName);
            Assert.Equal("综合楼", detail.prjInfo.prjTitle);
            Assert.True(detail.myOpt.allowOpt);
            // The due date must come back as this exact UTC time.
            Assert.Equal(new DateTime(2023, 11, 21, 20, 53, 20, DateTimeKind.Utc), detail.prsInfo.currentTask.dueDate);
            // A null batch id gives the files of all batches: 3, matching the batch counts 2 and 1
            // below. The id b12 narrows this to one file, whose path must use the local directory
            // separator.
            Assert.Equal(3, session.GetApprovalFiles("p1", "prs1", null).Count);
            Assert.Equal(Path.DirectorySeparatorChar + "结构说明.pdf", session.GetApprovalFiles("p1", "prs1", "b12").Single().path);
            var batches = session.GetAprrovalBatches("p1", "prs1");
            Assert.Equal(new[] { 2, 1 }, batches.Select(b => b.TotalFileCount));
            Assert.Equal("张工", batches[0].Users[0].TrueName);
            Assert.Equal(7, session.GetApprovalRoleDictionary().RoleLists[0].Children.Count);
            Assert.Equal(new[] { "李工", "张工" }, session.GetFlowProgress("p1", "prs1").Speeds.Select(s => s.UserInfo.trueName));
            Assert.Equal(new[] { "u1002", "u1001", "u1003" }, session.GetUsersInProcesses(new List<string> { "prs1", "prs2" }).Select(u => u.userId));
            Assert.Equal("f11", session.GetSignatures(new ApprovalDrawParameter { prjId = "p1", prsId = "prs1" }).Single().resId);

            try
            {
                // Marking prs1 drawn moves it from p1's undrawn list to the drawn list of all
                // projects (null) and shifts one from the undrawn count to the drawn count.
                Assert.True(session.ModifyApprovalDrawResult(new ModifyApprovalDrawParameter { prjId = "p1", prsId = "prs1", drawStatus = ApprovalDrawStatus.Drawn }));
                Assert.Equal("prs2", session.GetUnsignedList(PageType.Undraw, 0, 10, "p1").Single().prsId);
                Assert.Contains(session.GetUnsignedList(PageType.Drawn, 0, 10, null), p => p.prsId == "prs1");
                Assert.Equal(undraw - 1, session.GetSignatureCount(ApprovalDrawStatus.Undraw));
                Assert.Equal(drawn + 1, session.GetSignatureCount(ApprovalDrawStatus.Drawn));

                Assert.Equal("prs1", session.GetApprovalTabRemindInfo().newPrsId);
                session.ProcessUpdateFlag("p1", "prs1", 1);
                Assert.Null(session.GetApprovalTabRemindInfo().newPrsId);
                session.ProcessUpdateFlag("p1", "prs2", 0);
                Assert.True(session.GetApprovalTabRemindInfo().todoDrawFlag);
                Assert.True(session.ApprovalTabRemindUpdate(1));
                var remind = session.GetApprovalTabRemindInfo();
                Assert.Equal("prs2", remind.newPrsId);
                Assert.False(remind.todoDrawFlag);
            }
            finally
            {
                // Puts back prs1's draw status, both flags and the reminder state as seeded, so
                // the lists and counts hold for other tests even if an assertion above failed.
                session.ModifyApprovalDrawResult(new ModifyApprovalDrawParameter { prjId = "p1", prsId = "prs1", drawStatus = ApprovalDrawStatus.Undraw });
                session.ProcessUpdateFlag("p1", "prs1", 0);
                session.ProcessUpdateFlag("p1", "prs2", 1);
                session.ApprovalTabRemindUpdate(0);
            }

            // The image sent is only base64 of UTF-8 text; each of its two lines must come back as
            // one recognition, in order.
            var ocr = session.GetOCRResult(new OCRParam { Type = "title", Method = "general", Model = "v1", Score = 0.8f, ProjectId = "p1",
                Image = Convert.ToBase64String(Encoding.UTF8.GetBytes("图号 S-01\n结构平面图")) });
            Assert.Equal(new[] { "图号 S-01", "结构平面图" }, ocr.Detail.Ocr.Select(o => o.Recognition));

            var image = new byte[] { 0x89, 0x50, 0x4E, 0x47, 1, 2, 3 };
            var modified = session.ModifySignature("u1003", Convert.ToBase64String(image));
            // 151 ids, more than one batch of 100, of which only u1003 has a signature. The single
            // result must carry the URL that ModifySignature gave, and that URL must serve the
            // exact bytes.
            var ids = Enumerable.Range(0, 150).Select(i => "x" + i).Concat(new[] { "u1003" });
            var found = Assert.Single(session.QuerySignatures(ids));
            Assert.Equal(modified.SignatureUrl, found.SignatureUrl);
            Assert.Equal(image, new WebClient().DownloadData(found.SignatureUrl));

            Assert.True(session.FlowStaticsUpload(new List<StaticsModel> { new StaticsModel { prjId = "p1", userId = "u1001", apiUrl = "/nos", flowSize = 1024 } }));
            Assert.Equal(1024, (long)f.Server.State["approvals"]["flowStatics"].Last["flowSize"]);
        }

        [Fact]
        public void L6_TemplateUploadedThenFoundByIdWithItsPreview()
        {
            // A new GUID in the content makes the bytes and their MD5 differ on every run.
            var data = Encoding.UTF8.GetBytes("AC1027 模板 " + Guid.NewGuid());
            var token = session.GetTemplateNosToken(new GetNOSTemplateTokenParameters { tempName = "图框.dwg", tempSize = data.Length, md5 = Md5(data) });
            // The token must not allow a direct upload, so the bytes are sent to NOS first and
            // then registered by TemplateUpload under token.Object.
            Assert.False(token.directUpload);
            Upload(token, data);
            var uploaded = session.TemplateUpload(new TemplateUploadParameters { tempName = "图框.dwg", @object = token.Object, tempSize = data.Length, md5 = Md5(data) });

            var info = Assert.Single(session.GetTemplateInfo(new GetTemplateInfoParameters { tempIds = uploaded.tempId }));
            Assert.Equal("图框.dwg", info.tempName);
            Assert.Equal("dwg", info.tempExtension);
            var preview = session.GetTemplatePreviewImage(new GetTemplateImageParameters { jobId = info.jobId });
            // The preview's originImage URL must serve the uploaded bytes unchanged.
            Assert.Equal(data, new WebClient().DownloadData(preview.originImage));
        }

        [Fact]
        public void L7_FileSignatureAndPatchUploadedThenInfoAndStatusReadBack()
        {
            var sign = Encoding.UTF8.GetBytes("签名数据");
            // A signature for version 1 of r-plan, whose parent resource is r-arch. Among these
            // tests r-plan is used only here and r-note only in the conflict test, so their
            // versions don't clash.
            var sigToken = session.GetFileSignatureNOSToken(new SigTokenRequest { prjId = "p1", resId = "r-plan", versionId = 1, pResId = "r-arch" });
            Upload(sigToken, sign);
            Assert.True(session.UploadFileSignature(new SigUploadRequest { prjId = "p1", resId = "r-plan", versionId = 1, signSize = sign.Length,
                nosResName = sigToken.Object, md5 = Md5(sign), pResId = "r-arch" }));
            var sigInfo = session.RequestFileSignatureInfo(new DownloadSigRequest { prjId = "p1", resId = "r-plan" });
            Assert.Equal(1, sigInfo.versionFrom);
            Assert.Equal(sign, new WebClient().DownloadData(sigInfo.SignUrl));

            var patch = Encoding.UTF8.GetBytes("补丁 1->2");
            var patchToken = session.GetPatchNOSToken(new PatchTokenRequest { prjId = "p1", resId = "r-plan", pResId = "r-arch", resSize = 100, patchVersionFrom = 1 });
            Upload(patchToken, patch);
            // A patch from version 1 must give version 2, whose one patch file downloads as sent
            // and whose status is Success.
            var result = session.UploadFilePatch(new UploadPatchRequest { prjId = "p1", resId = "r-plan", resMd5 = "m", versionFrom = 1, patchSize = patch.Length,
                nosPatchName = patchToken.Object, patchMd5 = Md5(patch), resSize = 100, pResId = "r-arch" });
            Assert.Equal(2, result.versionId);
            var patchInfo = session.RequestFilePatchInfo(new DownloadPatchRequest { prjId = "p1", resId = "r-plan", versionId = 2 });
            Assert.Equal(patch, new WebClient().DownloadData(Assert.Single(patchInfo.patchFiles).patchUrl));
            Assert.Equal(QueryPatchStatusResponse.Status.Success,
                session.QueryFilePatchingStatus(new QueryPatchStatusRequest { prjId = "p1", resId = "r-plan", versionId = 2 }).patchStatus);
        }
        [Fact]
        public void DrawListTitlesOnlyNormalProjectsAndAsksForProjectsOnlyWhenThePageHoldsApprovals()
        {
            // prs3, the drawn approval of p2, must come back with no project title.
            var drawn = session.GetUnsignedList(PageType.Drawn, 0, 10, "p2");
            Assert.Equal("prs3", drawn.Single().prsId);
            Assert.Null(drawn.Single().ProjectTitle);

            // The canned 500 waits for the next project-list request. The page at 10 lies beyond
            // both approvals of p1, so it gives the total 2 and no items without using it. The
            // next call, whose page holds approvals, gets the 500 and throws NBSessionException.
            f.Server.AnswerOnce("/v1/api/pc/project/all", 500, "oops");
            var empty = session.GetUnsignedList(PageType.Undraw, 10, 10, "p1");
            Assert.Equal(2, empty.Total);
            Assert.Empty(empty);
            Assert.Equal(500, Assert.Throws<NBSessionException>(() => session.GetUnsignedList(PageType.Undraw, 0, 10, "p1")).StatusCode);
            // A list type other than the two used above is answered with BimServer.PARAM_ERROR,
            // surfacing as a BIMException.
            Assert.Equal(BimServer.PARAM_ERROR, (int)Assert.Throws<BIMException>(() => session.GetUnsignedList((PageType)2, 0, 10, null)).ResponseCode);
        }

        [Fact]
        public void ProcessCallsCheckTheirIdsAndGiveEmptyListsForNoData()
        {
            // An empty project id and null arguments give argument exceptions; an unknown process
            // gives RESOURCE_NOT_FOUND.
            Assert.Throws<ArgumentException>(() => session.GetApprovalDetail("", "prs1"));
            Assert.Throws<ArgumentNullException>(() => session.GetFlowProgress("p1", null));
            Assert.Throws<ArgumentNullException>(() => session.ModifyApprovalDrawResult(null));
            var ex = Assert.Throws<BIMException>(() => session.GetApprovalFiles("p1", "none", null));
            Assert.Equal(BIMResponseCode.RESOURCE_NOT_FOUND, ex.ResponseCode);

            // A success answer whose result is null must give an empty list, not null; each canned
            // answer is taken by the next call to its path.
            const string noData = "{\"code\":0,\"msg\":\"\",\"ts\":0,\"result\":null}";
            f.Server.AnswerOnce("/v1/api/pc/process/files", 200, noData);
            Assert.Empty(session.GetApprovalFiles("p1", "prs1", null));
            f.Server.AnswerOnce("/v1/api/pc/process/batches", 200, noData);
            Assert.Empty(session.GetAprrovalBatches("p1", "prs1"));
        }

        [Fact]
        public void SignaturesGoInBatchesOfAtMostOneHundredAndAModifyIsRetriedAsItWasSent()
        {
            // The canned 500 must still be unused after the null and empty queries, so these give
            // empty results without sending a request; the third query takes it and throws.
            f.Server.AnswerOnce("/v1/api/pc/signature/list", 500, "oops");
            Assert.Empty(session.QuerySignatures(null));
            Assert.Empty(session.QuerySignatures(new string[0]));
            Assert.Throws<NBSessionException>(() => session.QuerySignatures(new[] { "u1001" }));

            // 201 ids, with signatures set at 0, 99, 100, 199 and 200: the ends of the batches
            // 0-99 and 100-199 and the lone id 200. All five must come back, in id order.
            var ids = Enumerable.Range(0, 201).Select(i => "b" + i).ToList();
            foreach (var i in new[] { 0, 99, 100, 199, 200 }) session.ModifySignature(ids[i], Convert.ToBase64String(new byte[] { (byte)i }));
            Assert.Equal(new[] { "b0", "b99", "b100", "b199", "b200" }, session.QuerySignatures(ids).Select(s => s.UserId));

            // With the heartbeat online, the server expires the current token; ModifySignature
            // must still succeed, its request sent again as it was.
            HeartBeatLoop.Run();
            try
            {
                Assert.True(WaitFor(() => HeartBeatLoop.LastStatus == HeartBeatLoop.HeartBeatStatus.OnLine));
                f.Server.Expire(NBSessionContext.CurrentToken);
                Assert.Equal("b0", session.ModifySignature("b0", Convert.ToBase64String(new byte[] { 7 })).UserId);
            }
            finally
            {
                // Stops the heartbeat and logs in again, so later tests have a valid token.
                HeartBeatLoop.Stop();
                f.Login();
            }
        }

        [Fact]
        public void FileSignatureAndPatchConflictsComeBackAsTheirResponseCodes()
        {
            var sign = new byte[] { 1, 2, 3 };
            var token = session.GetFileSignatureNOSToken(new SigTokenRequest { prjId = "p1", resId = "r-note", versionId = 1 });
            Upload(token, sign);
            var request = new SigUploadRequest { prjId = "p1", resId = "r-note", versionId = 1, signSize = 3, nosResName = token.Object, md5 = Md5(sign) };
            Assert.True(session.UploadFileSignature(request));
            // Sending the same signature request a second time gives SIGN_ALREADY_EXIST.
            Assert.Equal(BIMResponseCode.SIGN_ALREADY_EXIST, Assert.Throws<BIMException>(() => session.UploadFileSignature(request)).ResponseCode);

            var patch = new byte[] { 9, 9 };
            var patchToken = session.GetPatchNOSToken(new PatchTokenRequest { prjId = "p1", resId = "r-note", patchVersionFrom = 1 });
            Upload(patchToken, patch);
            // patchMd5 is at first the MD5 of the signature bytes, not of the patch, which gives
            // PATCH_UPLOAD_ERROR. With the right MD5 the upload makes version 2, and repeating it
            // gives PATCH_ALREADY_EXIST.
            var upload = new UploadPatchRequest { prjId = "p1", resId = "r-note", versionFrom = 1, patchSize = 2, nosPatchName = patchToken.Object, patchMd5 = Md5(sign) };
            Assert.Equal(BIMResponseCode.PATCH_UPLOAD_ERROR, Assert.Throws<BIMException>(() => session.UploadFilePatch(upload)).ResponseCode);
            upload.patchMd5 = Md5(patch);
            Assert.Equal(2, session.UploadFilePatch(upload).versionId);
            Assert.Equal(BIMResponseCode.PATCH_ALREADY_EXIST, Assert.Throws<BIMException>(() => session.UploadFilePatch(upload)).ResponseCode);
            // Version 3 was never made, so its status is Error.
            Assert.Equal(QueryPatchStatusResponse.Status.Error,
                session.QueryFilePatchingStatus(new QueryPatchStatusRequest { prjId = "p1", resId = "r-note", versionId = 3 }).patchStatus);
        }
    }
}
