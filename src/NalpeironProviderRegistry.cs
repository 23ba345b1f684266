/*
 * Keeps the licence server settings as two values under the provider's HKEY_LOCAL_MACHINE key: the
 * server name, shared with Helper, and a DWORD flag. The getters open the key read-only and
 * tolerate its absence. The setters create the key if needed, so they need write access to
 * HKEY_LOCAL_MACHINE.
 */
using System;
using Garletor.Common.Licensing.Provider.Core;
using Microsoft.Win32;

namespace Garletor.Common.Licensing.Provider.Nalpeiron
{
    /// <summary>
    /// The licence server settings, kept in the provider's registry key.
    /// </summary>
    internal class NalpeironProviderRegistry : ILicensingProviderRegistry
    {
        private const string UseLicenseServerValueName = "UseLicenseServer";

        public string LicenseServer
        {
            get
            {
                return Helper.GetServerName();
            }
            set
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(Helper.RegistryKeyPath))
                {
                    // A string value is stored as a registry string. RegistryKey.SetValue throws
                    // ArgumentNullException when the value is null.
                    key.SetValue(Helper.LicenseServerValueName, value);
                }
            }
        }

        /// <summary>
        /// False when the value is absent.
        /// </summary>
        public bool UseLicenseServer
        {
            get
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(Helper.RegistryKeyPath))
                {
                    // An absent key short-circuits to false, and an absent value gives the default
                    // 0. A stored DWORD 1 gives true; a non-numeric string would make Convert
                    // throw FormatException.
                    return key != null && Convert.ToInt32(key.GetValue(UseLicenseServerValueName, 0)) != 0;
                }
            }
            set
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(Helper.RegistryKeyPath))
                {
                    // The kind is fixed to DWord so the getter reads back an integer: true is
                    // stored as 1 and false as 0.
                    key.SetValue(UseLicenseServerValueName, value ? 1 : 0, RegistryValueKind.DWord);
                }
            }
        }

        public bool HasWritePermissionToRegistry()
        {
            // The check uses CreateSubKey, so it creates the key when it is absent and the user
            // has the rights to do so.
            return Helper.UserCanWriteRegistry();
        }
    }
}
