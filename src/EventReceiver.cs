/*
 * Resolves assembly loads that the runtime could not satisfy on its own. It answers only for
 * assemblies this assembly references, matched by simple name. Each one is loaded from a folder
 * read from a local machine registry value, or from this assembly's own folder when that value is
 * absent.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

class EventReceiver
{
    private static string registry_location_ = "SOFTWARE\\Z9 Security\\PACS Drivers\\OnGuard";
    private static string value_name_ = "AssemblyPath";

    static bool EqualValueName(string name)
    {
        return name == value_name_;
    }
    private static string GetAssemblyPathFromRegistry()
    {
        // CreateSubKey opens the key and creates it if it does not exist yet, so an absent key
        // leads to the fallback folder rather than to an error here.
        using (RegistryKey myKey = Registry.LocalMachine.CreateSubKey(registry_location_))
        {
            if (myKey == null) return GetAssemblyDirectory();

            string[] nameList = myKey.GetValueNames();
            if (!Array.Exists<string>(nameList, EqualValueName)) return GetAssemblyDirectory();


            return myKey.GetValue(value_name_).ToString();
        }
    }

    private static string GetAssemblyDirectory()
    {
        UriBuilder uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
        return Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));
    }
    public static Assembly ResolveEventHandler(object sender, ResolveEventArgs args)
    {
        foreach (var depend_assembly in Assembly.GetExecutingAssembly().GetReferencedAssemblies())
        {
            // The text before the first comma of each full name is the simple assembly name;
            // versions and public key tokens are ignored in the match.
            if (depend_assembly.FullName.Substring(0, depend_assembly.FullName.IndexOf(",")) == args.Name.Split(',')[0])
            {
                // The file name is the requested simple name plus ".dll", joined to the folder
                // with a backslash.
                var assembly_path = GetAssemblyPathFromRegistry() + "\\" + args.Name.Split(',')[0] + ".dll";
                return Assembly.LoadFrom(assembly_path);
            }
        }

        return null;
    }
}
