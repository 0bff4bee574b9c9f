#region Using Directives

using System;
using System.Threading;

#endregion
namespace RALRITIA.Async
{
    #region 线程任务类型枚举
    /// <summary>
    /// 线程任务类型枚举
    /// </summary>
    public enum ThreadTaskType
    {
        /// <summary>
        /// 临时任务
        /// </summary>
        /// <remarks>
        /// <para>执行一次后结束.</para>
        /// </remarks>
        临时任务 = 0,
        /// <summary>
        /// 主动重复任务
        /// </summary>
        /// <remarks>
        /// <para>由线程本身按指定周期执行.</para>
        /// </remarks>
        主动重复任务 = 1,
        /// <summary>
        /// 被动重复任务
        /// </summary>
        /// <remarks>
        /// <para>任务执行完成后等待,</para>
        /// <para>唤醒线程时恢复执行.</para>
        /// </remarks>
        被动重复任务 = 2
    }
    #endregion

    #region 线程任务接口
    /// <summary>
    /// 线程任务接口
    /// </summary>
    public interface IThreadTask
    {

        #region 名称
        /// <summary>
        /// 名称
        /// </summary>
        string Name { get; }
        #endregion

        #region 类型
        /// <summary>
        /// 类型
        /// </summary>
        ThreadTaskType TaskType { get; }
        #endregion

        #region 间隔时间
        /// <summary>
        /// 间隔时间
        /// </summary>
        /// <remarks>
        /// <para>主动执行任务方式时生效</para>
        /// </remarks>
        int Interval { get; set; }
        #endregion

        #region 是否需要Stop
        /// <summary>
        /// 是否需要Stop
        /// </summary>
        bool NeedStop { get; }
        #endregion

        #region 是否处于活跃状态
        /// <summary>
        /// 是否处于活跃状态
        /// </summary>
        bool Alive { get; }
        #endregion

        #region 是否在工作状态
        /// <summary>
        /// 是否在工作状态
        /// </summary>
        bool IsWorking { get; }
        #endregion

        #region 线程对象
        /// <summary>
        /// 线程对象
        /// </summary>
        System.Threading.Thread Thread { get; }
        #endregion

        #region 优先级
        /// <summary>
        /// 优先级
        /// </summary>
        ThreadPriority Priority { get; }
        #endregion

        #region 线程任务
        /// <summary>
        /// 线程任务
        /// </summary>
        Action<object> TaskAction { get; }
        #endregion

        #region 线程管理器
        /// <summary>
        /// 线程管理器
        /// </summary>
        IThreadManager ThreadManager { get; }
        #endregion

        #region 线程对象调用异常
        /// <summary>
        /// 线程对象调用异常
        /// </summary>
        System.Exception LastException { get; }
        #endregion

        #region 线程执行委托的时间

        #region 单次执行线程委托的时间
        /// <summary>
        /// 上一次执行线程委托的时间
        /// </summary>
        long LastElapsed { get; }
        /// <summary>
        /// 最大运行时间的时刻
        /// </summary>
        System.DateTime MaxElapsedTime { get; }
        /// <summary>
        /// 最大执行线程委托的时间
        /// </summary>
        long MaxElapsed { get; }
        #endregion

        #region 执行次数累计
        /// <summary>
        /// 执行次数
        /// </summary>
        long Count { get; }
        #endregion

        #region 平均耗时
        /// <summary>
        /// 平均耗时
        /// </summary>
        double AvgElapsed { get; }
        #endregion

        #endregion

        #region 开始运行时的事件
        /// <summary>
        /// 开始运行时的事件
        /// </summary>
        event System.EventHandler<RunEventArgs> BeginRun;
        #endregion

        #region 运行结束时的事件
        /// <summary>
        /// 运行结束时的事件
        /// </summary>
        event System.EventHandler<RunEventArgs> EndRun;
        #endregion

        #region 启动线程运行
        /// <summary>
        /// 启动线程运行
        /// </summary>
        /// <remarks>
        /// <para>线程已在运行时立即唤醒它继续执行</para>
        /// </remarks>
        void Start(object state = null);
        #endregion

        #region 通知线程停止
        /// <summary>
        /// 通知线程停止
        /// </summary>
        void NotifyStop();
        #endregion

        #region 强制终止线程
        /// <summary>
        /// 强制终止线程
        /// </summary>
        void Abort();
        #endregion

        #region 暂停线程等待
        /// <summary>
        /// 暂停线程等待
        /// </summary>
        /// <returns></returns>
        bool Pause(int interval);
        #endregion

        #region 开始继续执行
        /// <summary>
        /// 开始继续执行
        /// </summary>
        void RunNow();
        #endregion
    }
    #endregion
}
