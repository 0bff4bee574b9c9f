/*
 * Runs delegates either on a UI SynchronizationContext or on background threads, and tracks each
 * background run in a shared list. BeginInvokeUI posts work to the UI thread and returns at once,
 * InvokeUI sends it and blocks for the result, and CallView overloads forward to BeginInvokeUI.
 * BeginInvoke overloads wrap the delegate in an AsyncContext, add it to _contextList and start
 * AsyncRun through delegate BeginInvoke; OnAsyncFinish removes it afterwards, so IsRunning,
 * StopInvoke and StopAllInvokeAndWait see only unfinished runs. The UI context comes from a
 * constructor or OnAppStarted and must be set before any UI call.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using FrameworkPatch.Delegates;

namespace RALRITIA.Async
{
    public class AsyncManager
    {
        /// <summary>
        /// Every constructor chains to the three-argument one, which stores the given handler or
        /// falls back to the logging ExceptionHandler.
        /// </summary>
        private Action<Exception> _exceptionHandler = null;
        /// <summary>
        /// Null after the parameterless constructor; OnAppStarted fills it only while it is still
        /// null, so a context given to a constructor is kept.
        /// </summary>
        private SynchronizationContext _syncContext = null;

        /// <summary>
        /// 获取UI线程的上下文
        /// </summary>
        private SynchronizationContext SyncContext
        {
            get { return _syncContext; }
        }

        /// <summary>
        /// Built at type initialization with the parameterless constructor, so it has no UI context
        /// until OnAppStarted runs on the UI thread.
        /// </summary>
        private static AsyncManager _instance = new AsyncManager();
        /// <summary>
        /// 获取异步管理类实例
        /// </summary>
        public static AsyncManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AsyncManager();
                }
                return _instance;
            }
        }

        public AsyncManager() : this(null, null) { }

        /// <summary>
        /// Captures the calling thread's context only when it is a
        /// WindowsFormsSynchronizationContext; on any other thread the `as` cast yields null and UI
        /// calls cannot be made.
        /// </summary>
        public AsyncManager(Action<Exception> exceptionHandler)
            : this(exceptionHandler, SynchronizationContext.Current as WindowsFormsSynchronizationContext)
        { }

        public AsyncManager(Action<Exception> exceptionHandler, WindowsFormsSynchronizationContext syncContext)
        {
            _exceptionHandler = exceptionHandler != null ? exceptionHandler : ExceptionHandler;
            _syncContext = syncContext;
        }

        #region -- 同步方法 --

        /// <summary>
        /// 同步调用UI线程中的指定方法
        /// </summary>
        /// <param name="method">委托</param>
        public void BeginInvokeUI(Delegate method)
        {
            BeginInvokeUI(method, null);
        }

        /// <summary>
        /// 同步调用UI线程中的指定方法
        /// </summary>
        /// <param name="method">委托</param>
        /// <param name="args">参数列表</param>
        public void BeginInvokeUI(Delegate method, params object[] args)
        {
            // Rejected before anything is queued, so the failure reaches the caller rather than
            // the UI thread.
            if (method == null)
            {
                throw new Exception("委托不能为空");
            }
            string methodName = string.Empty;
            // The description, including the stack trace, is built here on the calling thread so
            // the log shows who queued the work, not the UI message loop.
            if (AsyncLoger.LogLevel == AsyncLogLevel.Debug)
            {
                methodName = MethodToString(method.Method, args, new StackTrace());
                AsyncLoger.OnLog(this, AsyncLogLevel.Debug, "线程管理-BeginInvokeUI-Post：{0}", methodName);
            }
            // Post queues the callback and returns at once; the state array carries the arguments
            // and the posting time. Example: posted at 10:00:00.100 and started at 10:00:00.350
            // logs a wait of 250 ms.
            SyncContext.Post(p =>
            {
                DateTime st = DateTime.Now;
                object[] baseArr = p as object[];
                DateTime post = (DateTime)baseArr[1];
                try
                {
                    // DynamicInvoke wraps anything the delegate throws in a
                    // TargetInvocationException, which is why the log below records
                    // ex.InnerException while the handler receives the wrapper itself.
                    method.DynamicInvoke(baseArr[0] as object[]);
                }
                catch (Exception ex)
                {
                    // A second try keeps a throwing handler from escaping into the UI message
                    // loop; the innermost empty catch also swallows a failing logger.
                    try
                    {
                        if (_exceptionHandler == null)
                        {
                            AsyncLoger.OnLog(this, AsyncLogLevel.Error, "线程管理-异步委托在UI线程执行时发生异常，且异常未处理", ex.InnerException);
                        }
                        else
                        {
                            AsyncLoger.OnLog(this, AsyncLogLevel.Error, "线程管理-异步委托在UI线程执行时发生异常", ex.InnerException);
                            _exceptionHandler(ex);
                        }
                    }
                    catch(Exception ex2)
                    {
                        try
                        {
                            AsyncLoger.OnLog(this, AsyncLogLevel.Error, "线程管理-异步委托在UI线程执行时发生异常，处理异常时再发生异常", ex2);
                        }
                        catch { }
                    }
                }
                finally
                {
                    // In finally so timing is logged whether the delegate succeeded or threw.
                    if (AsyncLoger.LogLevel == AsyncLogLevel.Debug)
                    {
                        DateTime end = DateTime.Now;
                        AsyncLoger.OnLog(this, AsyncLogLevel.Debug, "线程管理-BeginInvokeUI-执行完成，等待：{0}，开始时间：{1}，结束时间：{2}，耗时：{3}，方法信息：{4}",
                            (st - post).TotalMilliseconds, st.ToString("yyyy-MM-dd HH:mm:ss.fff"), end.ToString("yyyy-MM-dd HH:mm:ss.fff"),
                            (end - st).TotalMilliseconds, methodName);
                    }
                }
            }, new object[] { args, DateTime.Now });
        }

        /// <summary>
        /// 异步调用UI线程中的指定方法
        /// </summary>
        /// <param name="method">委托</param> 
        public object InvokeUI(Delegate method)
        {
            return InvokeUI(method, null);
        }

        /// <summary>
        /// 异步调用UI线程中的指定方法
        /// </summary>
        /// <param name="method">委托</param>
        /// <param name="args">参数列表</param>
        public object InvokeUI(Delegate method, params object[] args)
        {
            if (method == null)
            {
                throw new Exception("委托不能为空");
            }
            string methodName = string.Empty;
            if (AsyncLoger.LogLevel == AsyncLogLevel.Debug)
            {
                methodName = MethodToString(method.Method, args, new StackTrace());
                AsyncLoger.OnLog(this, AsyncLogLevel.Debug, "线程管理-InvokeUI-Send：{0}", methodName);
            }
            object resualt = null;
            // Send blocks this thread until the delegate has run on the UI thread; the result
            // leaves the callback through the captured local. There is no catch here, so failures
            // are left to Send and the caller.
            SyncContext.Send(p =>
            {
                DateTime st = DateTime.Now;
                object[] baseArr = p as object[];
                DateTime post = (DateTime)baseArr[1];
                try
                {
                    resualt = method.DynamicInvoke(baseArr[0] as object[]);
                }
                finally
                {
                    if (AsyncLoger.LogLevel == AsyncLogLevel.Debug)
                    {
                        DateTime end = DateTime.Now;
                        AsyncLoger.OnLog(this, AsyncLogLevel.Debug, "线程管理-InvokeUI-执行完成，等待：{0}，开始时间：{1}，结束时间：{2}，耗时：{3}，方法信息：{4}",
                            (st - post).TotalMilliseconds, st.ToString("yyyy-MM-dd HH:mm:ss.fff"), end.ToString("yyyy-MM-dd HH:mm:ss.fff"),
                            (end - st).TotalMilliseconds, methodName);
                    }
                }
            }, new object[] { args, DateTime.Now });
            return resualt;
        }

        /// <summary>
        /// 异歩调用View线程中的指定方法，不等待返回值
        /// </summary>
        /// <param name="action"></param>
        public void CallView(FrameworkPatch.Delegates.Action action)
        {
            // Passes no arguments, so args is null and DynamicInvoke calls the parameterless
            // action.
            BeginInvokeUI(action);
        }

        public void CallView<T>(System.Action<T> action, T t1)
        {
            BeginInvokeUI(action, t1);
        }

        public void CallView<T1, T2>(FrameworkPatch.Delegates.Action<T1, T2> action, T1 t1, T2 t2)
        {
            BeginInvokeUI(action, t1, t2);
        }

        public void CallView<T1, T2, T3>(FrameworkPatch.Delegates.Action<T1, T2, T3> action, T1 t1, T2 t2, T3 t3)
        {
            BeginInvokeUI(action, t1, t2, t3);
        }

        public void CallView<T1, T2, T3, T4>(FrameworkPatch.Delegates.Action<T1, T2, T3, T4> action, T1 t1, T2 t2, T3 t3, T4 t4)
        {
            BeginInvokeUI(action, t1, t2, t3, t4);
        }

        public void CallView<T1, T2, T3, T4, T5>(FrameworkPatch.Delegates.Action<T1, T2, T3, T4, T5> action, T1 t1, T2 t2, T3 t3, T4 t4, T5 t5)
        {
            BeginInvokeUI(action, t1, t2, t3, t4, t5);
        }

        public void CallView<T1, T2, T3, T4, T5, T6>(FrameworkPatch.Delegates.Action<T1, T2, T3, T4, T5, T6> action, T1 t1, T2 t2, T3 t3, T4 t4, T5 t5, T6 t6)
        {
            BeginInvokeUI(action, t1, t2, t3, t4, t5, t6);
        }

        public void CallView<T1, T2, T3, T4, T5, T6, T7>(FrameworkPatch.Delegates.Action<T1, T2, T3, T4, T5, T6, T7> action, T1 t1, T2 t2, T3 t3, T4 t4, T5 t5, T6 t6, T7 t7)
        {
            BeginInvokeUI(action, t1, t2, t3, t4, t5, t6, t7);
        }

        public void CallView<T1, T2, T3, T4, T5, T6, T7, T8>(FrameworkPatch.Delegates.Action<T1, T2, T3, T4, T5, T6, T7, T8> action, T1 t1, T2 t2, T3 t3, T4 t4, T5 t5, T6 t6, T7 t7, T8 t8)
        {
            BeginInvokeUI(action, t1, t2, t3, t4, t5, t6, t7, t8);
        }

        #endregion

        #region -- 异步方法 --

        /// <summary>
        /// Shared by starting threads and completion callbacks; every access is under a lock on the
        /// list itself. A context stays listed from BeginInvokeInternal until OnAsyncFinish; 128 is
        /// only the initial capacity.
        /// </summary>
        private readonly List<AsyncContext> _contextList = new List<AsyncContext>(128);

        // 开始异步执行
        private AsyncContext BeginInvokeInternal(Delegate action, params object[] args)
        {
            // The context goes to the caller, is passed to the action as its first argument, and
            // is the state handed to OnAsyncFinish.
            AsyncContext context = new AsyncContext(action, this);

            // Delegate BeginInvoke runs AsyncRun on a thread-pool thread, and the StackTrace is
            // taken here on the caller's thread so debug logs show where the run was started.
            FrameworkPatch.Delegates.Action<Delegate, AsyncContext, object[], StackTrace> asyncRun = AsyncRun;
            lock (_contextList)
            {
                _contextList.Add(context);
                // Assigned under the same lock, so StopAllInvokeAndWait never copies a context
                // without its AsyncResult.
                context.AsyncResult = asyncRun.BeginInvoke(action, context, args, new StackTrace(), OnAsyncFinish, context);
            }

            // Returned so the caller can signal a stop or read IsCompleted and Exception.
            return context;
        }

        /// <summary>
        /// The action's first parameter is the AsyncContext; AsyncRun prepends it to the arguments.
        /// </summary>
        public AsyncContext BeginInvoke(Action<AsyncContext> action)
        {
            return BeginInvokeInternal(action);
        }

        public AsyncContext BeginInvoke<T1>(FrameworkPatch.Delegates.Action<AsyncContext, T1> action, T1 p1)
        {
            return BeginInvokeInternal(action, p1);
        }

        public AsyncContext BeginInvoke<T1, T2>(FrameworkPatch.Delegates.Action<AsyncContext, T1, T2> action, T1 p1, T2 p2)
        {
            return BeginInvokeInternal(action, p1, p2);
        }

        public AsyncContext BeginInvoke<T1, T2, T3>(FrameworkPatch.Delegates.Action<AsyncContext, T1, T2, T3> action, T1 p1, T2 p2, T3 p3)
        {
            return BeginInvokeInternal(action, p1, p2, p3);
        }

        public AsyncContext BeginInvoke<T1, T2, T3, T4>(FrameworkPatch.Delegates.Action<AsyncContext, T1, T2, T3, T4> action, T1 p1, T2 p2, T3 p3, T4 p4)
        {
            return BeginInvokeInternal(action, p1, p2, p3, p4);
        }

        public AsyncContext BeginInvoke<T1, T2, T3, T4, T5>(FrameworkPatch.Delegates.Action<AsyncContext, T1, T2, T3, T4, T5> action, T1 p1, T2 p2, T3 p3, T4 p4, T5 p5)
        {
            return BeginInvokeInternal(action, p1, p2, p3, p4, p5);
        }

        public AsyncContext BeginInvoke<T1, T2, T3, T4, T5, T6>(FrameworkPatch.Delegates.Action<AsyncContext, T1, T2, T3, T4, T5, T6> action, T1 p1, T2 p2, T3 p3, T4 p4, T5 p5, T6 p6)
        {
            return BeginInvokeInternal(action, p1, p2, p3, p4, p5, p6);
        }

        public AsyncContext BeginInvoke<T1, T2, T3, T4, T5, T6, T7>(FrameworkPatch.Delegates.Action<AsyncContext, T1, T2, T3, T4, T5, T6, T7> action, T1 p1, T2 p2, T3 p3, T4 p4, T5 p5, T6 p6, T7 p7)
        {
            return BeginInvokeInternal(action, p1, p2, p3, p4, p5, p6, p7);
        }

        // 判断是否在执行
        private bool IsRunningInternal(Delegate action)
        {
            AsyncContext context;

            lock (_contextList)
            {
                // Delegate equality compares target and method, so a separately created delegate
                // for the same method on the same object finds the run. The match holds from start
                // until OnAsyncFinish, a little longer than the action itself.
                context = _contextList.Find(a => a.Action == action);
            }

            return context != null;
        }

        public bool IsRunning(Action<AsyncContext> action)
        {
            return IsRunningInternal(action);
        }

        public bool IsRunning<T1>(FrameworkPatch.Delegates.Action<AsyncContext, T1> action)
        {
            return IsRunningInternal(action);
        }

        public bool IsRunning<T1, T2>(FrameworkPatch.Delegates.Action<AsyncContext, T1, T2> action)
        {
            return IsRunningInternal(action);
        }

        public bool IsRunning<T1, T2, T3>(FrameworkPatch.Delegates.Action<AsyncContext, T1, T2, T3> action)
        {
            return IsRunningInternal(action);
        }

        public bool IsRunning<T1, T2, T3, T4>(FrameworkPatch.Delegates.Action<AsyncContext, T1, T2, T3, T4> action)
        {
            return IsRunningInternal(action);
        }

        public bool IsRunning<T1, T2, T3, T4, T5>(FrameworkPatch.Delegates.Action<AsyncContext, T1, T2, T3, T4, T5> action)
        {
            return IsRunningInternal(action);
        }

        public bool IsRunning<T1, T2, T3, T4, T5, T6>(FrameworkPatch.Delegates.Action<AsyncContext, T1, T2, T3, T4, T5, T6> action)
        {
            return IsRunningInternal(action);
        }

        public bool IsRunning<T1, T2, T3, T4, T5, T6, T7>(FrameworkPatch.Delegates.Action<AsyncContext, T1, T2, T3, T4, T5, T6, T7> action)
        {
            return IsRunningInternal(action);
        }

        // 停止指定委托的所有异步执行
        private void StopInvokeInternal(Delegate action)
        {
            lock (_contextList)
            {
                // Every listed context with an equal delegate is signalled, since one delegate can
                // have several runs at once; nothing is waited for or removed here.
                foreach (AsyncContext context in _contextList)
                {
                    if (context.Action == action)
                    {
                        context.NotifyStop();
                    }
                }
            }
        }

        public void StopInvoke(Action<AsyncContext> action)
        {
            StopInvokeInternal(action);
        }

        public void StopInvoke<T1>(FrameworkPatch.Delegates.Action<AsyncContext, T1> action)
        {
            StopInvokeInternal(action);
        }

        public void StopInvoke<T1, T2>(FrameworkPatch.Delegates.Action<AsyncContext, T1, T2> action)
        {
            StopInvokeInternal(action);
        }

        public void StopInvoke<T1, T2, T3>(FrameworkPatch.Delegates.Action<AsyncContext, T1, T2, T3> action)
        {
            StopInvokeInternal(action);
        }

        public void StopInvoke<T1, T2, T3, T4>(FrameworkPatch.Delegates.Action<AsyncContext, T1, T2, T3, T4> action)
        {
            StopInvokeInternal(action);
        }

        public void StopInvoke<T1, T2, T3, T4, T5>(FrameworkPatch.Delegates.Action<AsyncContext, T1, T2, T3, T4, T5> action)
        {
            StopInvokeInternal(action);
        }

        public void StopInvoke<T1, T2, T3, T4, T5, T6>(FrameworkPatch.Delegates.Action<AsyncContext, T1, T2, T3, T4, T5, T6> action)
        {
            StopInvokeInternal(action);
        }

        public void StopInvoke<T1, T2, T3, T4, T5, T6, T7>(FrameworkPatch.Delegates.Action<AsyncContext, T1, T2, T3, T4, T5, T6, T7> action)
        {
            StopInvokeInternal(action);
        }

        /// <summary>
        /// 停止所有后台线程，会等到后台线程都停止之后才返回
        /// </summary>
        public void StopAllInvokeAndWait()
        {
            // Snapshot under the lock, then notify and wait outside it, so finishing runs can
            // still take the lock in OnAsyncFinish.
            List<AsyncContext> contexts = new List<AsyncContext>();
            lock (_contextList)
            {
                contexts.AddRange(_contextList);
            }

            // 通知所有后台线程停止执行
            foreach (AsyncContext context in contexts)
            {
                context.NotifyStop();
            }
            // 等待所有后台线程停止执行
            foreach (AsyncContext context in contexts)
            {
                // Each run gets its own 20000 ms; the first timeout throws and leaves later
                // contexts unwaited.
                if (!WaitOnThisThread(context.AsyncResult.AsyncWaitHandle, 20 * 1000))
                {
                    throw new Exception("等待线程停止超时, method=" + context.Action.Method.Name + ", class=" + context.Action.Method.ReflectedType.FullName);
                }
            }
        }

        /// <summary>
        /// On the UI thread the wait keeps its messages running, so a job that sends to it (InvokeUI,
        /// or the exception handler) can finish instead of waiting for this thread; elsewhere a plain wait.
        /// </summary>
        private bool WaitOnThisThread(WaitHandle handle, int timeout)
        {
            // A plain blocking wait is used when there is no UI context or the caller is on
            // another thread.
            if (SyncContext == null || SynchronizationContext.Current != SyncContext)
            {
                return handle.WaitOne(timeout);
            }
            Stopwatch stopwatch = Stopwatch.StartNew();
            // Polls in 10 ms slices and pumps messages between them; the stopwatch bounds the
            // total. Example: timeout 20000 gives roughly 2000 polls. DoEvents runs other queued
            // UI messages, including posted BeginInvokeUI callbacks, in the middle of this call.
            while (!handle.WaitOne(10))
            {
                if (stopwatch.ElapsedMilliseconds >= timeout)
                {
                    return false;
                }
                Application.DoEvents();
            }
            return true;
        }

        // 执行一个异步程序
        private void AsyncRun(Delegate action, AsyncContext context, object[] args, StackTrace stackTrace)
        {
            // Puts the context first, then the caller's values. Example: args {a, b} gives
            // {context, a, b}; the one-argument overload passes an empty params array, giving
            // {context}.
            object[] paras = new object[args.Length + 1];
            paras[0] = context;
            for (int i = 1; i < paras.Length; i++)
            {
                paras[i] = args[i - 1];
            }

            string methodInfo = string.Empty;
            if (AsyncLoger.LogLevel == AsyncLogLevel.Debug)
            {
                // Built from paras, not args, so each value lines up with the action's parameter
                // list, which starts with the context.
                methodInfo = MethodToString(action.Method, paras, stackTrace);
            }
            Stopwatch stopwatch = new Stopwatch();

            try
            {
                if (AsyncLoger.LogLevel == AsyncLogLevel.Debug)
                {
                    AsyncLoger.OnLog(this, AsyncLogLevel.Debug, "线程管理-异步调用开始执行：{0}", methodInfo);
                }

                // IsAlive is true only while the action itself runs.
                context.IsAlive = true;
                stopwatch.Start();
                action.DynamicInvoke(paras);
                stopwatch.Stop();
            }
            catch (Exception ex)
            {
                try
                {
                    stopwatch.Stop();
                    // DynamicInvoke wraps the action's exception, so InnerException is the one the
                    // action threw.
                    context.Exception = ex.InnerException;
                    if (_exceptionHandler == null)
                    {
                        AsyncLoger.OnLog(this, AsyncLogLevel.Error, "线程管理-异步调用发生异常，且异常未处理", ex.InnerException);
                    }
                    else
                    {
                        // The handler runs on the UI thread and this worker blocks until it
                        // returns; the surrounding empty catch also absorbs a failing InvokeUI or
                        // handler, so the worker never ends with an exception.
                        InvokeUI(_exceptionHandler, ex.InnerException);
                    }
                }
                catch { }
            }
            finally
            {
                // In finally so the context is marked done on success or failure, before
                // OnAsyncFinish removes it from the list.
                context.IsAlive = false;
                context.IsCompleted = true;
                if (AsyncLoger.LogLevel == AsyncLogLevel.Debug)
                {
                    if (context.Exception != null)
                    {
                        AsyncLoger.OnLog(this, AsyncLogLevel.Debug, "线程管理-异步调用执行失败，耗时：{0}，方法信息：{1}，错误信息：{2}", stopwatch.ElapsedMilliseconds, methodInfo, context.Exception);
                    }
                    else
                    {
                        AsyncLoger.OnLog(this, AsyncLogLevel.Debug, "线程管理-异步调用执行完成，耗时：{0}，方法信息：{1}", stopwatch.ElapsedMilliseconds, methodInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Builds text from the method signature, each parameter paired with args by position, and
        /// the stack trace. Names are lowered before the compare, so parameters named password,
        /// Password or PWD print as, for example, "System.String Pwd:***". A formatting failure is
        /// returned as text instead of being thrown to the caller.
        /// </summary>
        public string MethodToString(MethodInfo medth, object[] args, StackTrace stackTrace)
        {
            try
            {
                StringBuilder methodInfo = new StringBuilder();
                methodInfo.Append("方法名：" + medth);
                ParameterInfo[] paras = medth.GetParameters();
                if (paras != null && paras.Length > 0)
                {
                    methodInfo.Append("\r\n参数列表：{");
                    for (int i = 0; i < paras.Length; i++)
                    {
                        if (i > 0)
                        {
                            methodInfo.Append(", ");
                        }
                        ParameterInfo para = paras[i];
                        if (para.Name.ToLower() == "password" || para.Name.ToLower() == "pwd")//密码则不输出真实值
                        {
                            methodInfo.Append(para.ToString() + ":***");
                        }
                        else
                        {
                            methodInfo.Append(para.ToString() + ":" + (args[i] ?? "null"));
                        }
                    }
                    methodInfo.Append("}");
                }
                methodInfo.Append("\r\n调用堆栈：{" + stackTrace.ToString() + "}");
                return methodInfo.ToString();
            }
            catch (Exception ex)
            {
                return "MethodToString发生异常：" + ex.ToString();
            }
        }

        // 异步执行结束
        private void OnAsyncFinish(IAsyncResult result)
        {
            lock (_contextList)
            {
                // 移除刚执行完的异步
                AsyncContext context = result.AsyncState as AsyncContext;
                // Removed by reference, so other runs of the same delegate stay listed.
                _contextList.RemoveAll(a => a == context);
            }
        }

        #endregion

        #region  IPlugin 成员
        public string PluginName
        {
            // Uses the runtime type, so a subclass reports its own name.
            get { return this.GetType().Name; }
        }

        public void OnAppStarted()
        {
            // Must be called on the UI thread so Current is the UI context; this context may be of
            // any SynchronizationContext type.
            if (_syncContext == null)
            {
                _syncContext = SynchronizationContext.Current;
            }
        }

        /// <summary>
        /// Default handler when none is given: it only logs, so background errors are recorded but
        /// not shown.
        /// </summary>
        private void ExceptionHandler(Exception ex)
        {
            AsyncLoger.OnLog(this, AsyncLogLevel.Error, "线程管理-异步调用发生异常", ex);
        }

        public void OnAppDisposed()
        {
        }

        public void OnLogin()
        {
        }

        public void OnLogout()
        {
        }
        #endregion
    }
}
