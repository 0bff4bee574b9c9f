/*
 * Ranks log severity from 1 to 4; the default value 0 matches no named member.
 */
#region Using Directives

using System.Windows.Forms;
using System.Security;

#endregion
namespace RALRITIA.Async
{
    #region 异步日志级别枚举
    /// <summary>
    /// 异步日志级别枚举
    /// </summary>
    public enum AsyncLogLevel
    {
        Debug = 1,
        Info = 2,
        Wran = 3,
        Error = 4,
    }
    #endregion
}
