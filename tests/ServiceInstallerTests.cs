/*
 * Runs the library's ServiceInstaller after-install and before-uninstall hooks against a fresh
 * temporary folder and checks the registry values they leave. Host subclasses the installer to
 * reach its protected hooks and to point AssemblyPath into that folder. Dispose then removes each
 * key and value the tests check, and the folder.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using Microsoft.Win32;
using SetupClassLibrary;
using Xunit;

// Install and uninstall share the product's keys, so they stay in one class and never run at once.
public class ServiceInstallerTests : IDisposable
{
    const string Netscape = @"Software\Netscape\Netscape Navigator\";
    const string Firefox = @"SOFTWARE\Mozilla\Firefox\Extensions\";
    const string FirefoxId = "{65e1b2f8-64fe-4d18-89de-7bb1e1daba4b}";
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own GUID-named folder and
    /// its own value names built from it.
    /// </summary>
    string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
    RegistryUtility registryUtility = new RegistryUtility();

    class Host : ServiceInstaller
    {
        public Host(string folder)
        {
            Context = new InstallContext();
            // The dll is never created here; the expected values are built from this folder with
            // other file names.
            Context.Parameters["AssemblyPath"] = Path.Combine(folder, "SetupClassLibrary.dll");
        }
        public void RunAfterInstall() { OnAfterInstall(new Hashtable()); }
        public void RunBeforeUninstall() { OnBeforeUninstall(new Hashtable()); }
    }

    public void Dispose()
    {
        Registry.CurrentUser.DeleteSubKeyTree(@"SOFTWARE\NorriTra", false);
        // CreateSubKey opens the key or makes it if absent, so each delete has a key to act on,
        // and false skips a value that a test never wrote.
        using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Netscape)) key.DeleteValue(folder + @"\NorriTra.App.exe", false);
        using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Internet Explorer\Main")) key.DeleteValue("Enable Browser Extensions", false);
        using (RegistryKey key = Registry.LocalMachine.CreateSubKey(Firefox)) key.DeleteValue(FirefoxId, false);
        Directory.Delete(folder, true);
    }

    [Fact]
    public void InstallWritesTheProductValues()
    {
        new Host(folder).RunAfterInstall();
        Assert.Equal(folder + @"\NorriTra.App.exe", registryUtility.readSubKeyValue(Registry.CurrentUser, @"SOFTWARE\NorriTra", "NorriTraPath"));
        Assert.Equal("yes", registryUtility.readSubKeyValue(Registry.CurrentUser, @"Software\Microsoft\Internet Explorer\Main", "Enable Browser Extensions"));
        Assert.Equal("yes", registryUtility.readSubKeyValue(Registry.CurrentUser, Netscape, folder + @"\NorriTra.App.exe"));
        // The Firefox value maps the extension id to a folder of that same name inside the
        // assembly folder.
        Assert.Equal(folder + @"\" + FirefoxId, registryUtility.readSubKeyValue(Registry.LocalMachine, Firefox, FirefoxId));
    }

    [Fact]
    public void UninstallRemovesWhatInstallWrote()
    {
        // With nothing installed, uninstall's catches let it return without an exception.
        new Host(folder).RunBeforeUninstall();
        new Host(folder).RunAfterInstall();
        // Uninstall runs with an empty NorriTra.IEPlugin.dll present in the assembly folder.
        File.WriteAllText(Path.Combine(folder, "NorriTra.IEPlugin.dll"), "");
        new Host(folder).RunBeforeUninstall();
        Assert.False(registryUtility.openkey(Registry.CurrentUser, @"SOFTWARE\NorriTra"));
        Assert.Equal("Not Found", registryUtility.readSubKeyValue(Registry.CurrentUser, Netscape, folder + @"\NorriTra.App.exe"));
        Assert.Equal("Not Found", registryUtility.readSubKeyValue(Registry.LocalMachine, Firefox, FirefoxId));
    }
}
