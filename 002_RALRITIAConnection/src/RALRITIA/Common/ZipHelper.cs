/*
 * Wraps ZipFile.CreateFromDirectory, which throws when zipFile already exists rather than
 * overwriting it.
 */
using System.IO.Compression;

namespace RALRITIA.Common
{
    public static class ZipHelper
    {
        /// <summary>
        /// 将目录压缩为 zip，目录本身作为压缩包根目录
        /// </summary>
        public static void ZipDirectory(string zipFile, string sourceDir)
        {
            ZipFile.CreateFromDirectory(sourceDir, zipFile, CompressionLevel.Optimal, true);
        }
    }
}
