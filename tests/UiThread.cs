using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace RALRITIA.Tests
{
    /// <summary>
    /// One STA thread with a message loop for every window test (the plug-in's UI thread). Run executes
    /// on it and waits; Post starts a click that opens a modal window; WaitFor polls (bounded).
    /// </summary>
    public static class Ui
    {
        static readonly Lazy<Control> Marshal = new Lazy<Control>(() =>
        {
            // The windows' analytics wait on Mono's synchronous web requests, which need further pool
            // threads to finish: enough pool threads from the start, as a host process would have.
            ThreadPool.SetMinThreads(32, 32);
            Control control = null;
            var ready = new ManualResetEvent(false);
            var thread = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                control = new Control();
                var handle = control.Handle;
                ready.Set();
                Application.Run();
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.WaitOne();
            return control;
        });

        /// <summary>
        /// A call that does not return within 20 s (a message box waiting for the user) fails the test
        /// with the texts of the windows left open, which are then closed.
        /// </summary>
        public static T Run<T>(Func<T> f)
        {
            var call = Marshal.Value.BeginInvoke(f);
            if (!call.AsyncWaitHandle.WaitOne(20000))
            {
                var open = (string)Marshal.Value.EndInvoke(Marshal.Value.BeginInvoke((Func<string>)(() =>
                {
                    var forms = Application.OpenForms.Cast<Form>().Where(w => !(w is RALRITIA.UI.Window.ToolFormBase)).ToList();
                    forms.ForEach(w => w.Close());
                    return string.Join(" | ", forms.Select(w => w.Text + ": " + string.Join(" ", w.Controls.Cast<Control>().Select(c => c.Text))));
                })));
                Assert.True(false, "the UI call did not return; open: " + open);
            }
            return (T)Marshal.Value.EndInvoke(call);
        }

        public static void Run(Action a) => Run<object>(() => { a(); return null; });

        public static IAsyncResult Post(Action a) => Marshal.Value.BeginInvoke(a);

        /// <summary>Waits (bounded) for a posted call to end.</summary>
        public static void Done(IAsyncResult call)
        {
            Assert.True(call.AsyncWaitHandle.WaitOne(20000), "the posted call did not end");
            Marshal.Value.EndInvoke(call);
        }

        public static void WaitFor(Func<bool> condition, string what)
        {
            for (int i = 0; i < 500; i++)
            {
                if (Run(condition)) return;
                Thread.Sleep(20);
            }
            Assert.True(Run(condition), "timed out waiting for " + what);
        }

        /// <summary>The open window of type T (run on the UI thread).</summary>
        public static T Open<T>() where T : Form => Application.OpenForms.OfType<T>().FirstOrDefault();

        public static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        /// <summary>Raises a protected On... method, as the control does for a mouse action.</summary>
        public static void Raise(object o, string method, params object[] args)
        {
            o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null,
                args.Select(a => a.GetType()).ToArray(), null).Invoke(o, args);
        }
    }
}
