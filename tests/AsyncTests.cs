/*
 * Exercises two concurrency helpers. AsyncManager runs jobs on background threads and routes UI
 * calls through the SynchronizationContext captured at start-up. The ThreadManager singleton
 * registers named tasks that run once, repeat on an interval, or wait for RunNow. A recording
 * context counts Send and Post calls, so the tests can tell which route a UI call took. A polling
 * helper bounds every wait on another thread.
 */
using System;
using System.Threading;
using RALRITIA.Async;
using Xunit;

namespace RALRITIA.Tests
{
    public class AsyncTests
    {
        // Counts what the manager hands to the captured UI context.
        class RecordingContext : SynchronizationContext
        {
            /// <summary>
            /// Incremented with Interlocked because the callbacks arrive from job threads while the
            /// test thread may read the counts.
            /// </summary>
            public int Sends, Posts;
            /// <summary>
            /// Both overrides run the callback at once on the calling thread, so a UI call
            /// completes without any message loop.
            /// </summary>
            public override void Send(SendOrPostCallback d, object state) { Interlocked.Increment(ref Sends); d(state); }
            public override void Post(SendOrPostCallback d, object state) { Interlocked.Increment(ref Posts); d(state); }
        }

        static bool WaitFor(Func<bool> condition)
        {
            // Polls every 10 ms for at most 500 rounds, about 5 s, then returns the condition's
            // final value so a late success still counts.
            for (int i = 0; i < 500 && !condition(); i++) Thread.Sleep(10);
            return condition();
        }

        static AsyncManager StartedManager(RecordingContext ui, Action<Exception> handler)
        {
            // The recording context is current only while the manager is built and started, so it
            // is the context the manager captures; the previous context is then restored on the
            // test thread.
            var old = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(ui);
            var manager = new AsyncManager(handler, null);
            manager.OnAppStarted();
            SynchronizationContext.SetSynchronizationContext(old);
            return manager;
        }

        [Fact]
        public void A1_BackgroundJobRunsUntilStoppedAndUiCallsGoThroughCapturedContext()
        {
            var ui = new RecordingContext();
            var manager = StartedManager(ui, null);
            int jobThread = -1;
            // The job records its thread and loops until NeedStop is raised, so it stays alive
            // until StopInvoke.
            Action<AsyncContext> job = c => { jobThread = Thread.CurrentThread.ManagedThreadId; while (!c.NeedStop) Thread.Sleep(5); };

            AsyncContext context = manager.BeginInvoke(job);
            Assert.True(WaitFor(() => context.IsAlive));
            Assert.True(manager.IsRunning(job));
            Assert.NotEqual(Thread.CurrentThread.ManagedThreadId, jobThread);

            manager.StopInvoke(job);
            Assert.True(WaitFor(() => !manager.IsRunning(job)));
            Assert.True(context.IsCompleted);

            Func<int, int> twice = x => x * 2;
            Assert.Equal(42, manager.InvokeUI(twice, 21));
            int posted = 0;
            manager.BeginInvokeUI(new Action<int>(v => posted = v), 7);
            Assert.True(WaitFor(() => posted == 7));
            // The synchronous InvokeUI took the Send route once, and BeginInvokeUI took the Post
            // route once.
            Assert.Equal(1, ui.Sends);
            Assert.Equal(1, ui.Posts);
        }

        [Fact]
        public void A1_JobExceptionReachesHandlerOnUiAndStopAllWaits()
        {
            var ui = new RecordingContext();
            Exception handled = null;
            var manager = StartedManager(ui, ex => handled = ex);

            AsyncContext failing = manager.BeginInvoke(c => { throw new InvalidOperationException("boom"); });
            // Waiting on the result's handle first means the job has ended before the handler is
            // looked for.
            Assert.True(failing.AsyncResult.AsyncWaitHandle.WaitOne(5000));
            Assert.True(WaitFor(() => handled != null));
            Assert.Equal("boom", handled.Message);
            // The handler receives the same exception object that the context keeps.
            Assert.Same(handled, failing.Exception);
            Assert.Equal(1, ui.Sends);

            bool finished = false;
            manager.BeginInvoke<int>((c, ms) => { while (!c.NeedStop) Thread.Sleep(ms); finished = true; }, 5);
            // No polling follows because StopAllInvokeAndWait returns only after the job has seen
            // NeedStop and set finished.
            manager.StopAllInvokeAndWait();
            Assert.True(finished);
        }

        [Fact]
        public void A1_StopAllOnTheUiThreadLetsAJobsInvokeUiRun()
        {
            int calls = 0;
            // The manager is built and stopped on the UI thread, so StopAllInvokeAndWait blocks
            // the thread that the job's later InvokeUI targets; calls equal to 1 shows that call
            // still ran instead of deadlocking.
            Ui.Run(() =>
            {
                var manager = new AsyncManager(null, null);
                manager.OnAppStarted();
                var job = manager.BeginInvoke(c => { while (!c.NeedStop) Thread.Sleep(5); manager.InvokeUI(new Action(() => calls++)); });
                WaitFor(() => job.IsAlive);
                manager.StopAllInvokeAndWait();
            });
            Assert.Equal(1, calls);
        }

        [Fact]
        public void A2_NamedTasksRunRepeatPauseAndKeepStatistics()
        {
            // ThreadManager is process-wide, so each task name here is unique to its test.
            var threads = ThreadManager.Instance;
            var once = new ManualResetEvent(false);
            IThreadTask oneOff = threads.CreateThread("a2-once", s => once.Set());
            Assert.Same(oneOff, threads.GetThread("a2-once"));
            oneOff.Start();
            Assert.True(once.WaitOne(5000));
            // A one-off task leaves the registry after it has run, which GetThread returning null
            // shows.
            Assert.True(WaitFor(() => threads.GetThread("a2-once") == null));
            Assert.Equal(1L, oneOff.Count);

            int active = 0;
            // An active repeat with a 10 ms interval: at least three runs show it repeats on its
            // own until NotifyStop.
            IThreadTask repeating = threads.CreateThread("a2-active", ThreadTaskType.主动重复任务, 10, s => Interlocked.Increment(ref active));
            repeating.Start();
            Assert.True(WaitFor(() => active >= 3));
            repeating.NotifyStop();
            Assert.True(WaitFor(() => !repeating.Alive));

            int passive = 0;
            // A passive repeat runs once on Start and then idles; the 100 ms sleep confirms no
            // second run happens before RunNow.
            IThreadTask waiting = threads.CreateThread("a2-passive", ThreadTaskType.被动重复任务, 0, s => Interlocked.Increment(ref passive));
            waiting.Start("state");
            Assert.True(WaitFor(() => passive == 1 && !waiting.IsWorking));
            Thread.Sleep(100);
            Assert.Equal(1, passive);
            waiting.RunNow();
            Assert.True(WaitFor(() => waiting.Count == 2L));
            Assert.Equal(2, passive);
            // Count and the elapsed statistics accumulate per task across its runs.
            Assert.True(waiting.LastElapsed <= waiting.MaxElapsed);
            waiting.NotifyStop();
            Assert.True(WaitFor(() => !waiting.Alive));
        }

        [Fact]
        public void A2_DuplicateNameIsRefusedUntilTheTaskEnds()
        {
            var threads = ThreadManager.Instance;
            var release = new ManualResetEvent(false);
            IThreadTask task = threads.CreateThread("a2-dup", s => release.WaitOne());
            // While the first task is registered, the same name is refused with a plain Exception,
            // the exact type Assert.Throws demands.
            Assert.Throws<Exception>(() => threads.CreateThread("a2-dup", s => { }));
            task.Start();
            release.Set();
            Assert.True(WaitFor(() => threads.GetThread("a2-dup") == null));
            // Once the task has ended and left the registry, the name registers again; the absence
            // of an exception is the check.
            threads.CreateThread("a2-dup", s => { });
        }
    }
}
