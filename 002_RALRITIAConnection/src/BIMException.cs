/*
 * Wraps a failed server response as an exception whose message embeds the response code and msg,
 * and exposes checks for folder-name duplicates and anti-spam rejections.
 */
using System;
using RALRITIA.Common;
using Newtonsoft.Json;

namespace RALRITIA.Connection
{
    /// <summary>
    /// 网络连接异常
    /// </summary>
    public class BIMException : Exception
    {
        public IResponseModel response { get; protected set; }

        /// <summary>
        /// 文件夹重名
        /// </summary>
        public bool duplicateException
        {
            // Reads the stored response on each call, so a response whose code is either duplicate
            // code counts as a folder-name clash.
            get { return response.code == BIMResponseCode.FILE_FOLDER_NAME_DUPLICATE_ERROR0 || response.code == BIMResponseCode.FILE_FOLDER_NAME_DUPLICATE_ERROR1; }
        }

        /// <summary>
        /// 反垃圾信息检查
        /// </summary>
        public bool antispamException
        {
            get { return response.code == BIMResponseCode.ANTISPAM_FILE_ERROR || response.code == BIMResponseCode.ANTISPAM_FILE_UPLOAD_ERROR || response.code == BIMResponseCode.ANTISPAM_TEXT_INPUT_ERROR; }
        }

        public BIMResponseCode ResponseCode { get; protected set; }

        /// <summary>
        /// A null model throws NullReferenceException in the base call before the body runs; a
        /// response with code C and msg "m" gives the message "(ServerErrorCode:C)m".
        /// </summary>
        public BIMException(IResponseModel model) :
            base(string.Format("(ServerErrorCode:{0}){1}", model.code, model.msg))
        {
            response = model;
            ResponseCode = model.code;
        }
    }
}
