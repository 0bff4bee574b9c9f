using System;

namespace RALRITIA.Async
{
    /// <summary>
    /// 异步调用上下文：一次 BeginInvoke 的委托、结果与状态。作业通过 NeedStop 得知 StopInvoke 的停止请求。
    /// </summary>
    public class AsyncContext
    {
        private readonly AsyncManager _manager;

        public AsyncContext(Delegate action, AsyncManager manager)
        {
            Action = action;
            _manager = manager;
        }

        public Delegate Action { get; private set; }

        public IAsyncResult AsyncResult { get; set; }

        /// <summary>
        /// 是否已被通知停止
        /// </summary>
        public bool NeedStop { get; private set; }

        public bool IsAlive { get; set; }

        public bool IsCompleted { get; set; }

        public Exception Exception { get; set; }

        /// <summary>
        /// 通知作业停止，作业在检查 NeedStop 时自行结束
        /// </summary>
        public void NotifyStop()
        {
            NeedStop = true;
        }
    }
}
