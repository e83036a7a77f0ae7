/*
 * Registers a custom URL scheme under HKEY_CLASSES_ROOT so the Windows shell starts the given
 * program with the clicked URL, and removes it again. Registration first wipes any earlier key
 * tree, then writes the scheme key and its Shell\open\command entry; on any failure it deletes the
 * partial tree and rethrows.
 */
using Microsoft.Win32;
using System;

namespace de.talnolio.Services
{
    class AppLinkHelper
    {


        public static void RegisterURLProtocol(string protocolName, string applicationPath)
        {

            try
            {
                RemoveLink(protocolName.ToLower());

                RegistryKey key = Registry.ClassesRoot.CreateSubKey(protocolName);
                if (key == null) throw new Exception("error on creating command key");
                // The empty "URL Protocol" value is what marks this key as a URL scheme rather
                // than a file type.
                key.SetValue("URL Protocol", string.Empty);
                key.Close();
                Registry.ClassesRoot.CreateSubKey(protocolName + @"\Shell")?.Close();
                Registry.ClassesRoot.CreateSubKey(protocolName + @"\Shell\open")?.Close();
                key = Registry.ClassesRoot.CreateSubKey(protocolName + @"\Shell\open\command");
                // The null name sets the key's default value; the quotes keep a path with spaces
                // whole and %1 receives the full URL, e.g. "C:\App\app.exe" %1.
                key.SetValue(null, "\"" + applicationPath + "\" %1");
                key.Close();
            }
            catch (Exception)
            {
                RemoveLink(protocolName);
                throw;
            }


        }
        public static void RemoveLink(string protocolName)
        {
            try
            {
                Registry.ClassesRoot.DeleteSubKeyTree(protocolName.ToLower());
            }
            catch (ArgumentException)
            {
                // sub-key doesn't exist, nothing to do
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
