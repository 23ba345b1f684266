using System;
using System.IO;
using System.Security;
using Microsoft.Win32;

namespace Garletor.Common.Licensing.Provider.Nalpeiron
{
    /// <summary>
    /// Reads the provider's registry key under HKEY_LOCAL_MACHINE\SOFTWARE.
    /// </summary>
    internal static class Helper
    {
        internal const string RegistryKeyPath = @"SOFTWARE\Garletor\LicensingProvider";
        internal const string LicenseServerValueName = "LicenseServer";

        /// <summary>
        /// True when this user can open the provider's key for writing.
        /// </summary>
        public static bool UserCanWriteRegistry()
        {
            try
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(RegistryKeyPath))
                {
                    return key != null;
                }
            }
            catch (SecurityException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            catch (IOException)
            {
                return false;
            }
        }

        /// <summary>
        /// The licence server name in the registry, or null when none is set.
        /// </summary>
        public static string GetServerName()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(RegistryKeyPath))
            {
                return key == null ? null : key.GetValue(LicenseServerValueName) as string;
            }
        }
    }
}
