/*
 * Zips the application's data directory and uploads it with optional user feedback text, then
 * records the upload through a session. Init stores the user id and name that go into the zip name
 * and the record. UploadLogFile either sends text-only feedback synchronously or queues
 * DoUploadLogFile on the thread pool. DoUploadLogFile copies AppDataPath into a fresh temp folder,
 * zips it, uploads it with a token from the shared static session, then deletes the temp folder
 * with retries. The callback receives null on success or the caught exception on failure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Microsoft.VisualBasic.Devices;
using RALRITIA.Common;
using RALRITIA.Common.FileTranse;
using FrameworkPatch.Delegates;

namespace RALRITIA.Connection
{
    /// <summary>
    /// Receives null when the upload succeeded, otherwise the exception that stopped it.
    /// </summary>
    public delegate void UploadLogEndEventHandler(Exception e);

    public class LogUploader
    {
        /// <summary>
        /// One session instance is shared by every call, including concurrent thread-pool uploads.
        /// </summary>
        private static readonly INBSession _session = new NBSession();

        public static string UserId { get; private set; }
        public static string UserName { get; private set; }

        /// <summary>
        /// Null arguments become empty strings. Without Init, UserName is null, so the Split in
        /// DoUploadLogFile throws and the callback receives that exception.
        /// </summary>
        public static void Init(string userId, string userName)
        {
            LogUploader.UserId = userId ?? string.Empty;
            LogUploader.UserName = userName ?? string.Empty;
        }

        public static string UploadLogFile(string id, UploadLogParameter.LogType type, string feedBack, bool onlyFeedbackTextNoLogFile, UploadLogEndEventHandler uploadLogCallBack)
        {
            // Text-only path: no file is sent and the size is 0. The new record's id is returned,
            // or an empty string if the call failed.
            if(onlyFeedbackTextNoLogFile)
            {
                var feedbackID = string.Empty;
                try
                {
                    feedbackID = UploadLogFile(null, null, 0, type, feedBack);
                    uploadLogCallBack?.Invoke(null);
                    return feedbackID;
                }
                catch(Exception ex)
                {
                    Logger.Default.Error("failed to send feedback.", ex);
                    uploadLogCallBack?.Invoke(ex);
                    return feedbackID;
                }
            }
            // The queued path returns an empty string at once, and its outcome reaches the caller
            // only through the callback. DateTime.MinValue is passed as startTime.
            System.Threading.ThreadPool.QueueUserWorkItem(x =>
            {
                LogUploader.DoUploadLogFile(id, type, feedBack, uploadLogCallBack, DateTime.MinValue);
            });
            return string.Empty;
        }
        /// <summary>
        /// Returns false when the data directory is missing or any step throws; each of these cases
        /// also invokes the callback.
        /// </summary>
        protected internal static bool DoUploadLogFile(string id, UploadLogParameter.LogType type, string feedBack,
            UploadLogEndEventHandler uploadLogCallBack, DateTime startTime)
        {
            // A GUID-named working folder keeps concurrent uploads from touching each other's
            // files.
            string logZipPathName = Path.Combine(PathHelper.TempPath, string.Format(@"Log{0}", Guid.NewGuid().ToString()));
            try
            {
                var zipPathFile = string.Empty;
                string dataPath = PathHelper.AppDataPath;
                if(!Directory.Exists(dataPath))
                {
                    if(uploadLogCallBack != null)
                    {
                        uploadLogCallBack.Invoke(new Exception("日志目录不存在"));
                    }
                    return false;
                }
                string tempPath = PathHelper.TempPath;
                if(!Directory.Exists(tempPath)) Directory.CreateDirectory(tempPath);
                 
                if(!Directory.Exists(logZipPathName)) Directory.CreateDirectory(logZipPathName);
                // Splitting on invalid file-name characters and rejoining with "_" replaces each
                // such character, so "a:b" becomes "a_b" and "a::b" becomes "a__b".
                var userNameSafe = ListToString<string>(UserName.Split(Path.GetInvalidFileNameChars()), (p) => { return p; }, "_");

                // The zip's root name combines the sanitized user name, the MAC address and the
                // local time down to milliseconds.
                var zipCore = string.Format("{0}_{1}_{2}",
                    userNameSafe,
                    NBSessionContext.MacAddress,
                    DateTime.Now.ToString("yyyyMMdd-HHmmss-fff"));//日志压缩包根目录

                var zipPath = Path.Combine(logZipPathName, zipCore);//压缩包路径
                // Both a file and a directory at the target name are removed, so the copy starts
                // from nothing.
                if(File.Exists(zipPath)) File.Delete(zipPath);
                if(Directory.Exists(zipPath)) { new DirectoryInfo(zipPath).Delete(true); }

                CopyDirectory(dataPath, zipPath, startTime);

                zipPathFile = Path.Combine(logZipPathName, string.Format("{0}.zip", zipCore));
                if(File.Exists(zipPathFile)) File.Delete(zipPathFile);
                if (Directory.Exists(zipPathFile)) { new DirectoryInfo(zipPathFile).Delete(true); }
                ZipHelper.ZipDirectory(zipPathFile, zipPath);

                Logger.Default.DebugFormat("log file to upload (not yet) : {0}.", zipPathFile);
                // The upload happens only if ZipDirectory produced the file; if not, the callback
                // still receives null.
                if (File.Exists(zipPathFile))
                {
                    UploadLogFile(id, zipPathFile, new FileInfo(zipPathFile).Length, type, feedBack);
                    Logger.Default.InfoFormat("log file uploaded : {0}.", zipPathFile);
                }
                if(uploadLogCallBack != null)
                {
                    uploadLogCallBack.Invoke(null);
                }
            }
            catch(Exception ex)
            {
                Logger.Default.DebugFormat("failed to upload log file. {0}", ex.ToString());
                if(uploadLogCallBack != null)
                {
                    uploadLogCallBack.Invoke(ex);
                }
                return false;
            }
            // Reached only when no exception occurred. Cleanup errors are swallowed, so the result
            // stays true.
            if (Directory.Exists(logZipPathName))
            {
                try
                {
                    DirectoryInfoDelete(logZipPathName);
                }
                catch { }
            }
            return true;
        }

        /// <summary>
        /// Appends the separator after every item, then strips the final one. ["a","b"] with "_"
        /// gives "a_b", and an empty sequence gives "". A null func falls back to Convert.ToString.
        /// </summary>
        private static string ListToString<T>(IEnumerable<T> enumerable, FrameworkPatch.Delegates.Func<T, string> func, string spl = ",")
        {
            if (enumerable == null)
                return string.Empty;
            var separator = spl ?? string.Empty;
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            foreach(var item in enumerable)
                builder.AppendFormat("{0}{1}", func == null ? (Convert.ToString(item)) : func(item), separator);
            if(builder.Length > 0) builder.Remove(builder.Length - separator.Length, separator.Length);
            return builder.ToString();
        }

        /// <summary>
        /// The flag clears read-only attributes only once across retries. If the clearing itself
        /// throws, the flag stays false and the next attempt clears again.
        /// </summary>
        private static void DirectoryInfoDelete(string fullName)
        {
            bool unReadonlySuccess = false;
            StrongFileOperation(() =>
            {
                if (!unReadonlySuccess)
                {
                    DirectoryUnReadOnly(fullName);
                    unReadonlySuccess = true;
                }
                if (Directory.Exists(fullName))
                {
                    Directory.Delete(fullName, true);
                }
            });
        }
        /// <summary>
        /// Recursive Directory.Delete fails on read-only files, so the flag is cleared on every
        /// file in the tree.
        /// </summary>
        private static void DirectoryUnReadOnly(string fullName)
        {
            if (!Directory.Exists(fullName))
            {
                return;
            }
            DirectoryInfo info = new DirectoryInfo(fullName);
            FileInfo[] fileInfos = info.GetFiles("*", SearchOption.AllDirectories);
            foreach (FileInfo fileInfo in fileInfos)
            {
                if (fileInfo.IsReadOnly)
                {
                    fileInfo.IsReadOnly = false;
                }
            }
        }
        /// <summary>
        /// Makes up to 10 attempts, waiting i*5 ms after each failure (0, 5, …, 45 ms). A missing
        /// directory counts as done. Exception types other than access and IO errors propagate
        /// immediately. After the last failure, the most recent error is wrapped as the inner
        /// exception.
        /// </summary>
        private static void StrongFileOperation(FrameworkPatch.Delegates.Action fileOperation)
        {
            Exception inner = null;
            int i = 1;
            int retryDelay = 1;
            for (i = 0; i < 10; i++)
            {
                retryDelay = i * 5;
                try
                {
                    fileOperation();
                    return;
                }
                catch (DirectoryNotFoundException)
                {
                    return;
                }
                catch (UnauthorizedAccessException ex)
                {
                    inner = ex;
                    System.Threading.Thread.Sleep(retryDelay);
                }
                catch (IOException ex2)
                {
                    inner = ex2;
                    System.Threading.Thread.Sleep(retryDelay);
                }
            }
            // At this point i is 10, the number of attempts made.
            throw new Exception(string.Format(@"文件系统操作失败，重试次数：{0}", i), inner);
        }

       
        /// <summary>
        /// With a file path, gets a token for the zip's name and uploads the file to GetUrl under
        /// token.Object. Without an id, it creates a new log record and returns the session's
        /// result. With an id and a token, it updates that record. With an id but no file, nothing
        /// is sent and "" is returned.
        /// </summary>
        private static string UploadLogFile(string id, string filePath, long logFileSize, UploadLogParameter.LogType logType, string userFeedback)
        {
            var session = _session;
            
            NOSToken token = null;
            if(!string.IsNullOrEmpty(filePath))
            {
                token = session.GetNOSLogToken(Path.GetFileName(filePath));
                using(var upload = new NosHttpUploadFile(GetUrl(), token.Object, token.token, filePath))
                {
                    upload.Transfer();
                }
            }
            if(string.IsNullOrEmpty(id))
            {
                var uploadParameter = new UploadLogParameter()
                {
                    userId = UserId,
                    nosName = token == null ? ""  : token.Object,
                    fileName = string.IsNullOrEmpty(filePath)  ? "" : Path.GetFileName(filePath),
                    version = Application.ProductVersion,
                    type = logType,
                    os = string.Format("{0}_{1}", new ComputerInfo().OSFullName, UtilityHelper.Is64BitOperatingSystem ? "64" : "32"),
                    content = userFeedback,
                    fileSize = logFileSize
                };
                return session.UploadLog(uploadParameter);
            }else if(token != null)
            {
                var updateParameter = new UpdateLogParameter()
                {
                    userLogId = id,
                    nosName = token.Object,
                    fileName = Path.GetFileName(filePath),
                    fileSize = logFileSize
                };
                return session.UpdateLog(updateParameter);
            }
            return "";
        }

        private static string GetUrl()
        {
            // EscapeUriString percent-encodes characters such as spaces but leaves reserved ones
            // such as "/" and "?" intact.
            return Uri.EscapeUriString(NBSessionContext.NosUploadUrl);
        }

        /// <summary>
        /// Walks the tree depth-first with a stack and copies only files, overwriting any existing
        /// ones; a folder is recreated only if it contains a file. The relative path drops sdir
        /// plus one separator, so sdir must not end with a separator.
        /// </summary>
        private static void CopyDirectory(string sdir, string ddir, DateTime startTime)
        {
            System.Collections.Generic.Stack<string> stack = new System.Collections.Generic.Stack<string>();
            stack.Push(sdir);
            while (stack.Count > 0)
            {
                var route = stack.Pop();
                foreach (var folder in Directory.GetDirectories(route))
                    stack.Push(folder);
                foreach (var file in Directory.GetFiles(route))
                {
                    var fileInfo = new FileInfo(file);
                    var dest = CombinePath(ddir, fileInfo.FullName.Remove(0, sdir.Length + 1));
                    Directory.CreateDirectory(Path.GetDirectoryName(dest));
                    fileInfo.CopyTo(dest, true);
                }
            }
        }
        /// <summary>
        /// "a\" with "b" and "a" with "b" both give "a\b" (shown with a backslash separator). If a
        /// ends with a separator and b also starts with one, both are kept.
        /// </summary>
        private static string CombinePath(string a, string b)
        {
            var sp = Path.DirectorySeparatorChar.ToString();
            if(a.EndsWith(sp) || b.StartsWith(sp)) return a + b;
            return string.Format("{0}{1}{2}", a, sp, b);
        }
    }
}
