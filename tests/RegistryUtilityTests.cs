/*
 * Checks RegistryUtility against a scratch key in the current user's hive. Each test writes or
 * creates below that key, and Dispose deletes the whole tree with false, so a test that left
 * nothing behind does not throw.
 */
using System;
using Microsoft.Win32;
using SetupClassLibrary;
using Xunit;

public class RegistryUtilityTests : IDisposable
{
    const string Key = @"SOFTWARE\SetupClassLibraryTests";
    RegistryUtility registryUtility = new RegistryUtility();

    public void Dispose()
    {
        Registry.CurrentUser.DeleteSubKeyTree(Key, false);
    }

    [Fact]
    public void WrittenValueReadsBack()
    {
        Assert.True(registryUtility.writeSubKeyValue(Registry.CurrentUser, Key + @"\Write", "Name", "first"));
        // A second write to the same value replaces the first, so the read returns second.
        registryUtility.writeSubKeyValue(Registry.CurrentUser, Key + @"\Write", "Name", "second");
        Assert.Equal("second", registryUtility.readSubKeyValue(Registry.CurrentUser, Key + @"\Write", "Name"));
    }

    [Fact]
    public void MissingKeyOrValueReadsNotFound()
    {
        registryUtility.writeSubKeyValue(Registry.CurrentUser, Key, "Name", "value");
        // readSubKeyValue returns the text Not Found both for a missing key and for a missing
        // value under a key that exists.
        Assert.Equal("Not Found", registryUtility.readSubKeyValue(Registry.CurrentUser, Key + @"\Missing", "Name"));
        Assert.Equal("Not Found", registryUtility.readSubKeyValue(Registry.CurrentUser, Key, "Missing"));
    }

    [Fact]
    public void CreatedKeyOpensAndMissingKeyDoesNot()
    {
        Assert.True(registryUtility.createSubKey(Key + @"\Created"));
        Assert.True(registryUtility.openkey(Registry.CurrentUser, Key + @"\Created"));
        Assert.False(registryUtility.openkey(Registry.CurrentUser, Key + @"\Missing"));
        Assert.False(registryUtility.createSubKey(null));
    }
}
