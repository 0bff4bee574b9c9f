/*
 * Runs a delegate on its own background thread once, every interval, or each time it is woken,
 * recording per-call timing, call count and the latest exception, and raising begin and end events
 * on the worker. Start builds a new thread and a ThreadContext holding the stop flag, the caller's
 * state and a wait handle, and Run loops on that context until it is flagged to stop. NotifyStop
 * and RunNow wake a paused loop through the context; the public Pause waits on a separate handle
 * that RunNow also signals. One Synchronize lock guards thread replacement and the statistics.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Threading;
using System.Diagnostics;
using System.Windows.Forms;

#endregion
namespace RALRITIA.Async
{
    #region 线程运行事件参数
    /// <summary>
    /// 线程运行事件参数
    /// </summary>
    public class RunEventArgs : EventArgs
    {
        /// <summary>
        /// 线程运行时的附加参数
        /// </summary>
        public readonly object State;
        /// <summary>
        /// 线程运行事件参数
        /// </summary>
        /// <param name="state"></param>
        public RunEventArgs(object state)
        {
            // State is whatever object was passed to Start; Run hands the same object to the
            // delegate, BeginRun and EndRun.
            this.State = state;
        }
    }
    #endregion

    #region 线程任务类
    /// <summary>
    /// 线程任务类
    /// </summary>
    public class ThreadTask : IThreadTask, IDisposable
    {
        #region 成员变量

        #region 异步事件对象
        /// <summary>
        /// 异步事件对象
        /// </summary>
        private readonly object _beginRun = new object();
        /// <summary>
        /// 异步事件对象
        /// </summary>
        private readonly object _endRun = new object();
        #endregion

        #region 等待句柄
        /// <summary>
        /// 线程等待使用的句柄
        /// </summary>
        private readonly AutoResetEvent _autoResetEvent = new AutoResetEvent(false);
        #endregion

        #region 状态句柄父类对象
        /// <summary>
        /// 线程运行时的状态参数
        /// </summary>
        private ThreadContext _threadContext = null;
        #endregion

        #region 线程是否在工作状态
        /// <summary>
        /// 线程是否在工作状态的标识
        /// </summary>
        private bool _isWait = false;
        #endregion

        #region 线程对象
        /// <summary>
        /// 线程对象
        /// </summary>
        private Thread _thread = null;
        #endregion

        #region 线程任务
        /// <summary>
        /// 线程任务
        /// </summary>
        private Action<object> _taskAction = null;
        #endregion

        #region 线程管理器
        /// <summary>
        /// 线程管理器
        /// </summary>
        private IThreadManager _threadManager = null;
        #endregion

        #region 事件句柄
        /// <summary>
        /// 线程同步对象
        /// </summary>
        protected internal readonly object Synchronize = new object();
        /// <summary>
        /// 线程事件句柄(内部)
        /// </summary>
        private EventHandlerList _events = new EventHandlerList();
        #endregion

        #region 名称
        /// <summary>
        /// 名称
        /// </summary>
        private string _name = string.Empty;
        #endregion

        #region 类型
        /// <summary>
        /// 类型
        /// </summary>
        private ThreadTaskType _taskType = ThreadTaskType.主动重复任务;
        #endregion

        #region 基础间隔时间
        /// <summary>
        /// 间隔时间
        /// </summary>
        private int _interval = -1;
        #endregion

        #region 优先级
        /// <summary>
        /// 优先级
        /// </summary>
        private ThreadPriority _priority = ThreadPriority.Normal;
        #endregion

        #region 线程对象调用异常
        /// <summary>
        /// 线程对象调用异常
        /// </summary>
        private Exception _lastException = null;
        #endregion

        #region 线程单次调用延时
        /// <summary>
        /// 最后一次调用时使用的时间
        /// </summary>
        private long _lastElapsed = 0L;
        /// <summary>
        /// 最大耗时的时间
        /// </summary>
        private DateTime _maxElapsedTime = DateTime.MinValue;
        /// <summary>
        /// 线程调用的最大延时
        /// </summary>
        private long _maxElapsed = 0L;
        /// <summary>
        /// 线程调用延时总计
        /// </summary>
        private long _totalElapsed = 0L;
        /// <summary>
        /// 线程调用计数器
        /// </summary>
        private long _count = 0L;
        #endregion

        #region 是否已释放
        /// <summary>
        /// 是否已释放
        /// </summary>
        private bool disposedValue;
        #endregion

        #endregion

        #region 属性

        #region 事件句柄
        /// <summary>
        /// 线程事件句柄
        /// </summary>
        protected EventHandlerList Events
        {
            // Both events store their handlers here, keyed by the _beginRun and _endRun objects,
            // so several subscribers combine under one key.
            get { return _events; }
        }
        #endregion

        #region 名称
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get { return _name; } }
        #endregion

        #region 类型
        /// <summary>
        /// 类型
        /// </summary>
        public ThreadTaskType TaskType { get { return _taskType; } }
        #endregion

        #region 间隔时间
        /// <summary>
        /// 间隔时间
        /// </summary>
        /// <remarks>
        /// <para>主动执行任务方式时生效</para>
        /// </remarks>
        public int Interval
        {
            get { return _interval; }
            // Writes are locked but the getter is not; Run reads Interval before each pause, so a
            // change applies from the next pause, not to a wait already in progress.
            set { lock (Synchronize) { _interval = value; } }
        }
        #endregion

        #region 是否需要Stop
        /// <summary>
        /// 是否需要Stop
        /// </summary>
        public bool NeedStop
        {
            get
            {
                lock (Synchronize)
                {
                    // Before the first Start there is no context, so NeedStop reports true; after
                    // Start it follows the context's flag, which starts false.
                    if (_threadContext != null)
                    {
                        return _threadContext.NeedStop;
                    }
                    return true;
                }
            }
        }
        #endregion

        #region 是否处于活跃状态
        /// <summary>
        /// 是否处于活跃状态
        /// </summary>
        public bool Alive
        {
            get
            {
                lock (Synchronize)
                {
                    //如果线程处于以下状态,则认为是死亡的
                    if (_thread == null ||
                        _thread.IsAlive == false ||
                        (_thread.ThreadState & System.Threading.ThreadState.Aborted) == System.Threading.ThreadState.Aborted ||
                        (_thread.ThreadState & System.Threading.ThreadState.AbortRequested) == System.Threading.ThreadState.AbortRequested ||
                        (_thread.ThreadState & System.Threading.ThreadState.Stopped) == System.Threading.ThreadState.Stopped ||
                        (_thread.ThreadState & System.Threading.ThreadState.StopRequested) == System.Threading.ThreadState.StopRequested)
                    {
                        // A missing, finished, or abort- or stop-flagged thread counts as dead,
                        // which makes Start build a new thread instead of waking this one.
                        return false;
                    }
                    //线程正常运行
                    return true;
                }
            }
        }
        #endregion

        #region 是否在工作状态
        /// <summary>
        /// 是否在工作状态
        /// </summary>
        public bool IsWorking { get; private set; }
        #endregion

        #region 线程对象
        /// <summary>
        /// 线程对象
        /// </summary>
        public Thread Thread { get { return _thread; } }
        #endregion

        #region 优先级
        /// <summary>
        /// 优先级
        /// </summary>
        public ThreadPriority Priority { get { return _priority; } }
        #endregion

        #region 线程任务
        /// <summary>
        /// 线程任务
        /// </summary>
        public Action<object> TaskAction { get { return _taskAction; } }
        #endregion

        #region 线程管理器
        /// <summary>
        /// 线程管理器
        /// </summary>
        public IThreadManager ThreadManager { get { return _threadManager; } }
        #endregion

        #region 线程对象调用异常
        /// <summary>
        /// 线程对象调用异常
        /// </summary>
        public Exception LastException
        {
            get { return _lastException; }
            // Set from the delegate call, the loop and the end handlers; nothing here clears it,
            // so it keeps the last failure even after later successful runs.
            private set { _lastException = value; }
        }
        #endregion

        #region 线程执行委托的时间

        #region 单次执行线程委托的时间
        /// <summary>
        /// 上一次执行线程委托的时间
        /// </summary>
        public long LastElapsed
        {
            get { return _lastElapsed; }
            private set
            {
                // Monitor locks are re-entrant, so the nested locks taken by the MaxElapsed and
                // MaxElapsedTime setters on the same thread do not block.
                lock (Synchronize)
                {
                    _lastElapsed = value;
                    // Only a strictly larger value is a new maximum, so ties keep the earlier
                    // time: runs of 40, 55 and 55 ms leave MaxElapsed 55 stamped at the second
                    // run.
                    if (value > MaxElapsed)
                    {
                        MaxElapsed = value;
                        MaxElapsedTime = DateTime.Now;
                    }
                }
            }
        }
        /// <summary>
        /// 最大运行时间的时刻
        /// </summary>
        public DateTime MaxElapsedTime
        {
            get { return _maxElapsedTime; }
            private set { lock (Synchronize) { _maxElapsedTime = value; } }
        }
        /// <summary>
        /// 最大执行线程委托的时间
        /// </summary>
        public long MaxElapsed
        {
            get { return _maxElapsed; }
            private set { lock (Synchronize) { _maxElapsed = value; } }
        }
        #endregion

        #region 执行委托运行时间累计
        /// <summary>
        /// 执行线程委托的时间累计
        /// </summary>
        public long TotalElapsed
        {
            get { return _totalElapsed; }
            private set { lock (Synchronize) { _totalElapsed = value; } }
        }
        #endregion

        #region 执行次数累计
        /// <summary>
        /// 执行次数
        /// </summary>
        public long Count
        {
            get { return _count; }
            private set { lock (Synchronize) { _count = value; } }
        }
        #endregion

        #region 平均耗时
        /// <summary>
        /// 平均耗时
        /// </summary>
        public double AvgElapsed
        {
            get
            {
                // Before any run Count is 0, so 0 is returned instead of dividing by zero.
                if (Count == 0)
                {
                    return 0;
                }
                // E.g. TotalElapsed 100 over Count 3 gives 33.33 after rounding to two decimals.
                return Math.Round(TotalElapsed * 1.0 / Count, 2);
            }
        }
        #endregion
        #endregion
        #endregion
        #region 事件

        #region 开始运行时的事件
        /// <summary>
        /// 开始运行时的事件
        /// </summary>
        public event EventHandler<RunEventArgs> BeginRun
        {
            add
            {
                // Handlers added after Run has started are picked up the next time the event is
                // raised, since OnBeginRun and OnEndRun read the list at each raise.
                Events.AddHandler(_beginRun, value);
            }
            remove
            {
                Events.RemoveHandler(_beginRun, value);
            }
        }
        #endregion

        #region 运行结束时的事件
        /// <summary>
        /// 运行结束时的事件
        /// </summary>
        public event EventHandler<RunEventArgs> EndRun
        {
            add
            {
                Events.AddHandler(_endRun, value);
            }
            remove
            {
                Events.RemoveHandler(_endRun, value);
            }
        }
        #endregion

        #endregion
        #region 构造函数
        /// <summary>
        /// 线程任务类构造函数
        /// </summary>
        /// <param name="name"></param>
        /// <param name="taskType"></param>
        /// <param name="interval"></param>
        /// <param name="taskAction"></param>
        internal ThreadTask(string name, ThreadTaskType taskType, int interval, Action<object> taskAction, IThreadManager threadManager)
            : this(name, taskType, interval, taskAction, ThreadPriority.Normal, threadManager)
        { }
        /// <summary>
        /// 线程任务类构造函数
        /// </summary>
        /// <param name="name"></param>
        /// <param name="taskType"></param>
        /// <param name="interval"></param>
        /// <param name="taskAction"></param>
        /// <param name="priority"></param>
        internal ThreadTask(string name, ThreadTaskType taskType, int interval, Action<object> taskAction, ThreadPriority priority, IThreadManager threadManager)
        {
            _name = name;
            _taskType = taskType;
            // Run reads the interval only for 主动重复任务: a value above 0 is a wait in milliseconds,
            // while 0 or a negative value makes each pause wait until woken.
            _interval = interval;
            _taskAction = taskAction;
            _priority = priority;
            _threadManager = threadManager;
            IsWorking = false;
            // No thread is created here; the constructor only stores values, and the thread and
            // its context come from Start.
            if (_taskAction == null)
            {
                throw new Exception("任务线程必须指定任务委托");
            }
        }
        #endregion

        #region 启动线程运行
        /// <summary>
        /// 启动线程运行
        /// </summary>
        /// <remarks>
        /// <para>线程已在运行时立即唤醒它继续执行</para>
        /// </remarks>
        public void Start(object state = null)
        {
            lock (Synchronize)
            {
                // Covers both the first call and a finished thread; a finished task can be started
                // again with new state.
                if (!Alive)
                {
                    _thread = new Thread(Run);
                    _thread.IsBackground = true;
                    _thread.Priority = Priority;
                    if (_threadContext != null)
                    {
                        // Releases the previous run's wait handle before its context is replaced.
                        _threadContext.Dispose();
                    }
                    // needStop false lets the new run loop, and state travels with the context to
                    // the delegate and both events.
                    _threadContext = new ThreadContext(_thread, false, state);
                    _thread.Start(_threadContext);
                }
                else
                {
                    // When the thread is alive, the state argument is ignored; the loop keeps the
                    // state from the Start that created it.
                    RunNow();
                }
            }
        }
        #endregion

        #region 通知线程停止
        /// <summary>
        /// 通知线程停止
        /// </summary>
        public void NotifyStop()
        {
            lock (Synchronize)
            {
                // Guards the null context before the first Start; once the flag is set, further
                // calls do nothing.
                if (!NeedStop)
                {
                    // Sets the stop flag and wakes a paused loop; a delegate already running is
                    // not interrupted, and the loop exits when it next checks the flag.
                    _threadContext.NotifyStop();
                }
            }
        }
        #endregion

        #region 强制终止线程
        /// <summary>
        /// 强制终止线程
        /// </summary>
        public void Abort()
        {
            lock (Synchronize)
            {
                if (_thread != null && _thread.IsAlive)
                {
                    // The stop flag is set first, then Thread.Abort raises ThreadAbortException on
                    // the worker, which passes through Run's catch and finally blocks.
                    NotifyStop();
                    _thread.Abort();
                }
            }
        }
        #endregion

        #region 暂停线程等待
        /// <summary>
        /// 暂停线程等待
        /// </summary>
        /// <param name="interval"></param>
        /// <returns></returns>
        public bool Pause(int interval)
        {
            lock (Synchronize)
            {
                if (NeedStop)
                {
                    // Returns at once, without blocking, when the task was never started, has
                    // finished, or has been told to stop.
                    return true;
                }
                // Once set, _isWait stays true, so every later RunNow signals the outer handle,
                // and a signal with no waiter lets the next Pause return immediately.
                _isWait = true;
            }
            // The wait runs outside the lock so RunNow, which takes the same lock, can signal it;
            // a positive interval returns false on timeout, otherwise it blocks until signalled.
            if (interval > 0)
            {
                return _autoResetEvent.WaitOne(interval);
            }
            return _autoResetEvent.WaitOne();
        }
        #endregion

        #region 开始继续执行
        /// <summary>
        /// 开始继续执行
        /// </summary>
        public void RunNow()
        {
            lock (Synchronize)
            {
                // Wakes a caller blocked in the public Pause, which uses the outer handle rather
                // than the context's.
                if (_isWait)
                {
                    _autoResetEvent.Set();
                }
                // Continue wakes the loop if paused; if the delegate is running, the pending flag
                // makes its next pause return at once, so it runs one more time.
                if (!NeedStop)
                {
                    _threadContext.Continue();
                }
            }
        }
        #endregion

        #region 触发启动事件
        /// <summary>
        /// 触发启动事件
        /// </summary>
        /// <param name="state"></param>
        private void OnBeginRun(object state)
        {
            //立即将metadata复制一份本地副本(线程安全保护),防止重入错误
            EventHandler<RunEventArgs> Handler = Events[_beginRun] as EventHandler<RunEventArgs>;
            if (Handler != null)
            {
                // Runs on the worker before the first delegate call; if a handler throws, Run
                // skips the loop and records the exception.
                Handler(this, new RunEventArgs(state));
            }
        }
        #endregion

        #region 触发结束事件
        /// <summary>
        /// 触发结束事件
        /// </summary>
        /// <param name="state"></param>
        private void OnEndRun(object state)
        {
            //立即将metadata复制一份本地副本(线程安全保护),防止重入错误
            EventHandler<RunEventArgs> Handler = Events[_endRun] as EventHandler<RunEventArgs>;
            if (Handler != null)
            {
                // Runs on the worker from Run's finally, after the context has been flagged to
                // stop.
                Handler(this, new RunEventArgs(state));
            }
        }
        #endregion

        #region 线程任务执行内容
        /// <summary>
        /// 线程任务执行内容
        /// </summary>
        /// <param name="state"></param>
        private void Run(object state)
        {
            // Run works on the context it was started with, not on _threadContext, so a later
            // Start that replaces the field cannot redirect this loop.
            ThreadContext context = state as ThreadContext;
            try
            {
                OnBeginRun(context.State);
                // The flag is checked before each call, so NotifyStop during a call lets that call
                // finish and then ends the loop.
                while (context.NeedStop == false)
                {
                    // IsWorking is true only while the delegate runs; RunOnce catches the
                    // delegate's exceptions, so a throwing delegate does not end the loop.
                    IsWorking = true;
                    RunOnce(context.State);
                    IsWorking = false;
                    if (TaskType == ThreadTaskType.主动重复任务)
                    {
                        // Waits Interval ms between calls, or until RunNow or NotifyStop wakes it;
                        // an Interval of 0 or less waits only for a wake-up.
                        context.Pause(Interval);
                    }
                    else if (TaskType == ThreadTaskType.被动重复任务)
                    {
                        // Waits with no timeout, so each further call needs RunNow, Start on the
                        // live thread, or NotifyStop to end it.
                        context.Pause(-1);
                    }
                    else
                    {
                        // 临时任务 leaves after a single call.
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Reaches here from a throwing BeginRun handler or a failing pause, since delegate
                // exceptions are caught in RunOnce.
                LastException = ex;
            }
            finally
            {
                try
                {
                    // Flagging the context on every exit path makes NeedStop true afterwards, so
                    // later NotifyStop and RunNow calls leave this context alone.
                    context.NotifyStop();
                    OnEndRun(context.State);
                }
                catch (Exception exp)
                {
                    // An exception from an EndRun handler replaces any exception recorded earlier
                    // in this run.
                    LastException = exp;
                }
            }
        }
        #endregion

        #region 单次线程任务执行内容
        /// <summary>
        /// 单次线程任务执行内容
        /// </summary>
        /// <param name="state"></param>
        private void RunOnce(object state)
        {
            System.Diagnostics.Stopwatch st = new Stopwatch();
            try
            {
                st.Start();
                // Timing covers only the delegate call, not the pause that follows it.
                TaskAction(state);
            }
            catch (Exception ex)
            {
                // The exception is recorded and the call is still timed and counted in the finally
                // block.
                LastException = ex;
            }
            finally
            {
                st.Stop();
                // The lock keeps the statistics updates together; the setters' own locks re-enter
                // it.
                lock (Synchronize)
                {
                    LastElapsed = st.ElapsedMilliseconds;
                    // Tests for room before adding, so the sum is never computed past
                    // long.MaxValue; with no room, the totals restart from this call.
                    if (long.MaxValue - TotalElapsed > LastElapsed)
                    {
                        TotalElapsed += LastElapsed;
                    }
                    else
                    {
                        TotalElapsed = LastElapsed;
                        Count = 1;
                    }
                    // Count gets the same guard; after a restart the average reflects only calls
                    // since then.
                    if (long.MaxValue - Count > 1)
                    {
                        Count++;
                    }
                    else
                    {
                        TotalElapsed = LastElapsed;
                        Count = 1;
                    }
                }
            }
        }
        #endregion


        #pragma warning disable
        #region IDisposable 成员

        #region IDisposable 泛型方法部
        protected virtual void Dispose(bool disposing)
        {
            // disposedValue makes repeated calls do nothing; it is set even when disposing is
            // false.
            if (!disposedValue)
            {
                // The worker is not stopped here; call NotifyStop first, or a loop that next
                // pauses on a disposed handle gets ObjectDisposedException.
                if (disposing)
                {
                    //Information: 此处理代码用来关闭托管资源
                    if (_autoResetEvent != null)
                    {
                        _autoResetEvent.Dispose();
                    }
                    if (_threadContext != null)
                    {
                        _threadContext.Dispose();
                    }
                    if (_events != null)
                    {
                        _events.Dispose();
                    }

                }
            }
            disposedValue = true;
        }
        #endregion

        #region IDisposable 成员
        /// <summary>
        /// Explicit implementation: callers reach it through an IDisposable reference, such as a
        /// using block.
        /// </summary>
        void IDisposable.Dispose()
        {
            //不要更改此代码。请在上面的 Dispose(bool disposing) 中加入清理代码。
            Dispose(true);
        }
        #endregion

        #endregion
        #pragma warning restore

        #region 线程状态
        /// <summary>
        /// 线程状态
        /// </summary>
        private class ThreadContext : IDisposable
        {
            /// <summary>
            /// 线程等待使用的句柄
            /// </summary>
            public readonly AutoResetEvent AutoResetEvent;
            /// <summary>
            /// 线程对象
            /// </summary>
            public readonly Thread Thread;
            /// <summary>
            /// 是否需要终止线程
            /// </summary>
            private bool _needStop = true;
            /// <summary>
            /// 是否需要终止线程
            /// </summary>
            public bool NeedStop
            {
                // The field default of true is overwritten by the constructor, which Start calls
                // with false.
                get { return _needStop; }
                private set
                {
                    _needStop = value;
                }
            }
            /// <summary>
            /// 线程运行时的附加参数
            /// </summary>
            public readonly object State;

            /// <summary>
            /// 线程同步对象
            /// </summary>
            protected internal readonly object Synchronize = new object();
            /// <summary>
            /// 是否处于暂停等待状态
            /// </summary>
            private bool _isPause = false;
            /// <summary>
            /// 是否需要继续执行
            /// </summary>
            private bool _continue = false;
            /// <summary>
            /// 线程状态构造函数
            /// </summary>
            /// <param name="thread"></param>
            /// <param name="needStop"></param>
            /// <param name="state"></param>
            public ThreadContext(Thread thread, bool needStop, object state)
            {
                // Each context owns its own handle, separate from ThreadTask's, and Dispose
                // releases it.
                this.AutoResetEvent = new AutoResetEvent(false);
                this.Thread = thread;
                _needStop = needStop;
                this.State = state;
            }
            /// <summary>
            /// 通知线程停止
            /// </summary>
            public void NotifyStop()
            {
                // Set the flag before waking, so a loop woken by Continue sees the stop request
                // when it rechecks.
                this.NeedStop = true;
                this.Continue();
            }
            /// <summary>
            /// 继续执行
            /// </summary>
            public void Continue()
            {
                bool isPaused = false;
                lock (this.Synchronize)
                {
                    // Recording _continue even when nothing is paused keeps a wake-up requested
                    // mid-run for the next Pause.
                    _continue = true;
                    isPaused = _isPause;
                }
                // Set is called after leaving the lock, using the paused state read inside it.
                if (isPaused)
                {
                    this.AutoResetEvent.Set();
                }
            }
            /// <summary>
            /// 暂停等待
            /// </summary>
            /// <param name="interval"></param>
            public void Pause(int interval)
            {
                lock (this.Synchronize)
                {
                    // A pending Continue is used up here: the loop skips the wait and runs the
                    // delegate again.
                    if (_continue)
                    {
                        _continue = false;
                        return;
                    }
                    _isPause = true;
                }
                // A positive interval bounds the wait, e.g. 1000 waits up to a second; 0 or a
                // negative value waits until Continue.
                if (interval > 0)
                {
                    this.AutoResetEvent.WaitOne(interval);
                }
                else
                {
                    this.AutoResetEvent.WaitOne();
                }
                // The Continue that woke this wait is used up with it, so RunNow runs the task once.
                lock (this.Synchronize)
                {
                    _isPause = false;
                    _continue = false;
                }
            }

            public void Dispose()
            {
                // Only the wait handle is released; the thread is left as it is.
                this.AutoResetEvent.Dispose();
            }
        }
        #endregion
    }
    #endregion
}
