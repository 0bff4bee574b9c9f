#region Using Directives

using System;
using System.Threading;

#endregion
namespace RALRITIA.Async
{
    #region 线程管理器接口
    /// <summary>
    /// 线程管理器接口
    /// </summary>
    public interface IThreadManager
    {
        #region 创建线程
        /// <summary>
        /// 创建线程
        /// </summary>
        /// <param name="name"></param>
        /// <param name="taskAction"></param>
        /// <returns></returns>
        IThreadTask CreateThread(string name, Action<object> taskAction);
        /// <summary>
        /// 创建线程
        /// </summary>
        /// <param name="name"></param>
        /// <param name="taskType"></param>
        /// <param name="interval"></param>
        /// <param name="taskAction"></param>
        /// <returns></returns>
        IThreadTask CreateThread(string name, ThreadTaskType taskType, int interval,
            Action<object> taskAction);
        /// <summary>
        /// 创建线程
        /// </summary>
        /// <param name="name"></param>
        /// <param name="taskType"></param>
        /// <param name="priority"></param>
        /// <param name="interval"></param>
        /// <param name="taskAction"></param>
        /// <returns></returns>
        IThreadTask CreateThread(string name, ThreadTaskType taskType, ThreadPriority priority, int interval,
            Action<object> taskAction);
        #endregion

        #region 获取指定线程
        /// <summary>
        /// 获取指定线程
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        IThreadTask GetThread(string name);
        #endregion

        #region 所有线程
        /// <summary>
        /// 所有线程
        /// </summary>
        IThreadTask[] AllThreads { get; }
        #endregion

        #region 存活线程
        /// <summary>
        /// 存活线程
        /// </summary>
        IThreadTask[] AliveThreads { get; }
        #endregion
    }
    #endregion
}
