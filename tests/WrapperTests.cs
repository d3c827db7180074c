/*
 * Checks the native-facing path. A handle from Z9OnGuardWrapper.Create reaches its own engine, and
 * EventReceiver loads a requested assembly from the AssemblyPath value under its registry key,
 * whose path is read through reflection.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using Xunit;
using Z9Connection.DataAccess;
using Z9OnGuardWrapperManaged;
using Z9OnGuardWrapperManaged.Metadata;

unsafe public class WrapperTests
{
    [Fact]
    public void CreateThenCallReachesThatEngine()
    {
        void* handle = Z9OnGuardWrapper.Create();
        Assert.True(Z9OnGuardWrapper.DeleteBadge(handle, 5));
        // The void* handle is the t_z9_creator* that Create allocated, so casting it back finds
        // the engine that DeleteBadge used.
        var action = Assert.IsType<DeleteCredentialAction>(Assert.Single(Translation.z9_creator_instance_.Engine((t_z9_creator*)handle).Performed));
        Assert.Equal(5, action.CardNumber);
    }

    [Fact]
    public void EventReceiverLoadsReferencedAssembliesFromRegistryPath()
    {
        var location = (string)typeof(EventReceiver).GetField("registry_location_", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        var args = new ResolveEventArgs("Z9Connection, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null");
        // A new empty folder makes the resolver's load fail with a FileNotFoundException that
        // names the folder, proving the registry path was used.
        string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        // Mono closes every open handle on a key when the resolver closes its own, so each step opens one.
        using (RegistryKey key = Registry.LocalMachine.CreateSubKey(location))
        {
            key.SetValue("AssemblyPath", folder);
        }
        try
        {
            var missing = Assert.Throws<FileNotFoundException>(() => EventReceiver.ResolveEventHandler(null, args));
            Assert.Contains(folder, missing.FileName ?? missing.Message);
        }
        finally
        {
            // The value is removed before the last asserts, so they run without a registry path.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(location))
            {
                key.DeleteValue("AssemblyPath", false);
            }
            Directory.Delete(folder);
        }
        Assert.Equal("Z9Connection", EventReceiver.ResolveEventHandler(null, args).GetName().Name);
        // A name that isn't among the referenced assemblies gives null.
        Assert.Null(EventReceiver.ResolveEventHandler(null, new ResolveEventArgs("Unreferenced, Version=1.0.0.0")));
    }
}
