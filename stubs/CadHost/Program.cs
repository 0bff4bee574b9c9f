// CadHost: a plain stand-in of the CAD system (not the real CAD, not rebuilt).
// mono CadHost.exe <drawing.json> <command>: loads the drawing, loads the plug-in, runs the named
// command until its window closes, then writes the drawing back.
using System;
using System.Threading;
using System.Windows.Forms;
using RALRITIA.UI;

namespace CadHost
{
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: mono CadHost.exe <drawing.json> <command>");
                return 2;
            }
            var command = typeof(PluginEntry).GetMethod(args[1]);
            if (command == null || command.ReturnType != typeof(Form))
            {
                Console.Error.WriteLine("unknown command: " + args[1]);
                return 2;
            }
            var cad = CadSystem.Open(args[0]);
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            var plugin = cad.LoadPlugin();
            Application.Run((Form)command.Invoke(plugin, null));
            cad.Drawing.Save(args[0]);
            return 0;
        }
    }
}
