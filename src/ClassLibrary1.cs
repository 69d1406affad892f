/*
 * Sets up and removes a desktop app's browser hookup as part of a .NET setup. After install, it
 * writes registry values for the app path, Internet Explorer extensions, Netscape and a Firefox
 * extension, then runs regasm on the IE add-on DLL. Before uninstall, it deletes those entries and
 * runs regasm /u. Both handlers take the install folder from the AssemblyPath context parameter,
 * so the names they write and delete match. RegistryUtility wraps the registry key access, though
 * install only uses its writer.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using Microsoft.Win32;
using System.Diagnostics;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace SetupClassLibrary
{
    /// <summary>
    /// RunInstaller(true) lets installer tools find this class and call its install and uninstall
    /// handlers.
    /// </summary>
    [RunInstaller(true)]
    public class ServiceInstaller : System.Configuration.Install.Installer
    {

        public ServiceInstaller()
            : base()
        {
        }
        protected override void OnBeforeUninstall(IDictionary savedState)
        {
            // Drops the file name from the installer assembly's path, so a path ending in
            // \Setup.dll yields its folder.
            string installPath = Path.GetDirectoryName(Context.Parameters["AssemblyPath"]);
            try
            {
                using (RegistryKey softwareKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\", true))
                {
                    // Throws when the NorriTra key is absent or softwareKey is null; the empty
                    // catch lets uninstall go on to the other cleanup steps.
                    softwareKey.DeleteSubKeyTree(@"NorriTra");
                }

            }
            catch { }

            //delete netscape key
            try
            {
                using (RegistryKey netscapeKeys = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Netscape\Netscape Navigator\", true))
                {
                    // Passing false to DeleteValue ignores a missing value; the name is the full
                    // exe path, matching what OnAfterInstall wrote.
                    netscapeKeys.DeleteValue(installPath + @"\NorriTra.App.exe", false);
                }
            }
            catch { }


            //delete firefox key
            try
            {
                // OpenSubKey returns null if the key is absent, so DeleteValue throws and the
                // empty catch skips this step.
                using (RegistryKey firefoxsKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Mozilla\Firefox\Extensions\", true))
                {
                    firefoxsKey.DeleteValue(@"{65e1b2f8-64fe-4d18-89de-7bb1e1daba4b}", false);
                }
            }
            catch { }

            //IE plugin 
            if (File.Exists(installPath + "\\NorriTra.IEPlugin.dll"))
            {
                // GetRuntimeDirectory returns a folder path ending in a separator, so plain
                // concatenation forms the regasm path.
                String regasmPath = RuntimeEnvironment.GetRuntimeDirectory() + "regasm.exe";

                String ieDllLocation = installPath + "\\NorriTra.IEPlugin.dll";

                // Waits for regasm, so the add-on is unregistered before uninstall deletes its files.
                using (Process regasm = Process.Start(regasmPath, " /u " + "\"" + ieDllLocation + "\""))
                    regasm.WaitForExit();

            }
            // The base handler runs only after every cleanup step above.
            base.OnBeforeUninstall(savedState);
        }

        protected override void OnAfterInstall(IDictionary savedState)
        {

            String location = System.IO.Path.GetDirectoryName(Context.Parameters["AssemblyPath"]);

            RegistryUtility registryUtility = new RegistryUtility();
            // Writes the same path that OnBeforeUninstall removes when it deletes the whole
            // NorriTra tree.
            registryUtility.writeSubKeyValue(Microsoft.Win32.Registry.CurrentUser, @"SOFTWARE\NorriTra", @"NorriTraPath", location + "\\NorriTra.App.exe");

            registryUtility.writeSubKeyValue(Microsoft.Win32.Registry.CurrentUser, @"Software\Microsoft\Internet Explorer\Main", "Enable Browser Extensions", "yes");

            registryUtility.writeSubKeyValue(Microsoft.Win32.Registry.CurrentUser, @"Software\Netscape\Netscape Navigator\", location + "\\NorriTra.App.exe", "yes");

            registryUtility.writeSubKeyValue(Microsoft.Win32.Registry.LocalMachine, @"SOFTWARE\Mozilla\Firefox\Extensions\", "{65e1b2f8-64fe-4d18-89de-7bb1e1daba4b}", location + "\\{65e1b2f8-64fe-4d18-89de-7bb1e1daba4b}");


            //Register IE Plugin
            String regasmPath = RuntimeEnvironment.GetRuntimeDirectory() + "regasm.exe";

            String ieDllLocation = location + "\\NorriTra.IEPlugin.dll";

            // Dispose only releases the process handle; regasm keeps running and this handler does
            // not wait for it.
            Process.Start(regasmPath, " " + "\"" + ieDllLocation + "\"").Dispose();


            base.OnAfterInstall(savedState);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
        }
        #endregion
    }

    public class RegistryUtility
    {
        /// <summary>
        /// Opens the subkey read-only just to test whether it exists, closing it at once.
        /// </summary>
        public bool openkey(Microsoft.Win32.RegistryKey registryKey, String key)
        {
            RegistryKey reg = registryKey.OpenSubKey(key);

            if (reg != null)
            {
                reg.Close();
                return true;
            }
            return false;
        }

        /// <summary>
        /// CreateSubKey opens the key if it already exists; any exception yields false instead of
        /// propagating.
        /// </summary>
        public bool createSubKey(String key)
        {
            try
            {
                RegistryKey reg = Microsoft.Win32.Registry.CurrentUser;
                reg.CreateSubKey(key);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Creates or opens the key for writing and stores the value as a string; it always returns
        /// true, and exceptions propagate, so a failed write stops OnAfterInstall.
        /// </summary>
        public bool writeSubKeyValue(Microsoft.Win32.RegistryKey registryKey, String key, String name, String value)
        {
            RegistryKey reg = registryKey.CreateSubKey(key);
            reg.SetValue(name, value);
            reg.Close();
            return true;
        }

        /// <summary>
        /// A missing key or value causes a NullReferenceException, which is caught and turned into
        /// "Not Found".
        /// </summary>
        public String readSubKeyValue(Microsoft.Win32.RegistryKey registryKey, String key, String name)
        {
            try
            {
                using (RegistryKey reg = registryKey.OpenSubKey(key))
                    return reg.GetValue(name).ToString();
            }
            catch
            {
                return "Not Found";
            }
        }
    }
}
