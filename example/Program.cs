/*
 * Console host that describes one sample product, builds a provider configuration for three
 * licensing modes, gets the provider from the factory and runs one command named by the first
 * argument. The second argument carries the code, certificate or server name that the command
 * needs. The exit code is 0 on success, 1 when the provider throws a LicensingProviderException,
 * whose message is printed, and 2 for an unknown command. Other exceptions are not caught.
 */
using System;
using System.IO;
using Garletor.Common.Licensing.Provider.Core;
using Garletor.Common.Licensing.Provider.Core.Exceptions;
using Garletor.Common.Licensing.Provider.Nalpeiron;

namespace Garletor.Licensing.Example
{
    /// <summary>
    /// A short console host: configures the provider for a sample product and runs one command.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // A single ProductInfo object is shared by all three modes, so they all identify the
            // same product.
            ProductInfo productInfo = new ProductInfo { CustomerNumber = 4711, ProductId = 1203, X = 17, Y = 29, Z = 31 };
            // Only the unlock path goes through Path.GetFullPath, which resolves it against the
            // current directory; the other two paths are passed as written. ValidateCertificate is
            // set only for unlock mode, and the proxy keeps its default with no address.
            NalpeironProviderConfiguration configuration = new NalpeironProviderConfiguration
            {
                NodeUnlockLicenseInfo = new LicenseInfo { FileCheckDllPath = Path.GetFullPath("UnlockFileCheck.dll"), ValidateCertificate = true, ProductInfo = productInfo },
                NodeLockedLicenseInfo = new LicenseInfo { FileCheckDllPath = "NodeLockFileCheck.dll", ProductInfo = productInfo },
                NetworkLicenseInfo = new LicenseInfo { FileCheckDllPath = "NetworkFileCheck.dll", ProductInfo = productInfo }
            };
            ILicensingProvider provider = LicensingProviderFactory.Create(configuration);
            Console.WriteLine("{0} ({1})", provider.Id, provider.ProviderName);

            // With no arguments the command is "products". A missing second argument becomes "",
            // so "activate" on its own calls Activate("").
            string command = args.Length > 0 ? args[0] : "products";
            string argument = args.Length > 1 ? args[1] : "";
            try
            {
                switch (command)
                {
                    case "products":
                        foreach (IProductLicense product in provider.GetProducts())
                        {
                            // GetProperty gives null for a name that is not set, and Console
                            // prints that as an empty value.
                            Console.WriteLine("Product licence, unlocked: {0}", product.GetProperty("Unlocked"));
                        }
                        break;
                    case "activate":
                        // The licence that Activate returns is discarded; success prints nothing
                        // more.
                        provider.Activate(argument);
                        break;
                    case "offline-activate":
                        provider.OfflineActivate(argument);
                        break;
                    case "deactivate":
                        provider.Deactivate(argument);
                        break;
                    case "offline-deactivate":
                        Console.WriteLine(provider.OfflineDeactivate(argument));
                        break;
                    case "installation-id":
                        Console.WriteLine(provider.GetInstallationID());
                        break;
                    case "diagnostics":
                        Console.Write(provider.GetDiagnosticInfo());
                        break;
                    case "server":
                        // The check is on args.Length, not on an empty argument, so an explicit ""
                        // stores an empty name and switches the licence server off. With no second
                        // argument the settings are only shown.
                        if (args.Length > 1)
                        {
                            provider.LicenseServerName = argument;
                            // The flag follows the name: any non-empty name turns licence server
                            // use on.
                            provider.Config.Registry.UseLicenseServer = argument != "";
                        }
                        Console.WriteLine("Licence server: '{0}', this user may set it: {1}", provider.LicenseServerName, provider.UserCanWriteServerName);
                        break;
                    default:
                        Console.Error.WriteLine("Commands: products, activate CODE, offline-activate CERTIFICATE, deactivate CODE, offline-deactivate CODE, installation-id, diagnostics, server [NAME]");
                        return 2;
                }
            }
            catch (LicensingProviderException e)
            {
                // The subclass NalpeironLicensingProviderException is caught here too, and its
                // message has already been formatted by the constructor.
                Console.WriteLine(e.Message);
                return 1;
            }
            return 0;
        }
    }
}
