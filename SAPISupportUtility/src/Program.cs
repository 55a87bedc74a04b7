/*
 * Deletes four fixed registry subtrees under the current user's hive in turn, ignoring failures so
 * each later deletion still runs.
 */
using System;

namespace SAPI_SupportUtility
{
    class Program
    {
        static void Main()
        {
            DeleteHKCURegKey("Software\\Classes\\CLSID\\{3B70FAC8-864F-4559-953F-B9B83CFEC6F3}");
            DeleteHKCURegKey("Software\\Classes\\SAVisioDesigner");
            DeleteHKCURegKey("Software\\Microsoft\\Visio\\Addins\\SAVisioDesigner");
            DeleteHKCURegKey("Software\\Elvator\\SAProcessIntegrator");
        }

        // delete a HKCU hive of the registry
        private static void DeleteHKCURegKey(String regkey)
        {
            try
            {
                // DeleteSubKeyTree removes the key with all its subkeys and throws when the key is
                // absent; the catch below makes an already-missing key harmless.
                Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(regkey);
            }
            catch (Exception)
            {
                // Do nothing if an exception gets thrown
            }
        }
    }
}
