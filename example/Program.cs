/*
 * Runs an installer's hooks without an install host: it builds the library's ServiceInstaller,
 * puts the full assembly path in its context, then calls the before and after hooks for install,
 * or for uninstall when the first argument is /u, and prints what it did.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using System.Reflection;

namespace SetupClassLibrary
{
    /// <summary>
    /// Does the installer host's part, as InstallUtil does: Example.exe [/u] &lt;path of SetupClassLibrary.dll&gt;
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            bool uninstall = args[0] == "/u";
            String assemblyPath = Path.GetFullPath(args[args.Length - 1]);

            ServiceInstaller installer = new ServiceInstaller();
            installer.Context = new InstallContext();
            installer.Context.Parameters["AssemblyPath"] = assemblyPath;

            String[] hooks = uninstall ? new[] { "OnBeforeUninstall", "OnAfterUninstall" } : new[] { "OnBeforeInstall", "OnAfterInstall" };
            foreach (String hook in hooks)
                typeof(Installer).GetMethod(hook, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(installer, new object[] { new Hashtable() });

            Console.WriteLine((uninstall ? "Uninstalled " : "Installed ") + assemblyPath);
        }
    }
}
