/*
 * Two flags returned after setting upload logging: pcLogSwitch and result.
 */
namespace RALRITIA.Connection
{
    /// <summary>
    /// 上传日志设置结果
    /// </summary>
    public class UpdataLogResult
    {
        public bool pcLogSwitch { get; set; }

        public bool result { get; set; }
    }
}
