using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dorrevia.MiniScada.BusinessLogic.ValveConfiguration;
using Dorrevia.MiniScada.Entities.Settings;
using Dorrevia.MiniScada.Interface;
using Dorrevia.MiniScada.WinUI.Common.Interfaces.Services;
using Dorrevia.MiniScada.WinUI.Common.Models;
using Dorrevia.MiniScada.WinUI.Common.Services;

namespace Dorrevia.MiniScada.WinUI.Common.Tests
{
    /// <summary>
    /// The device service as the bootstrapper builds and the ribbon starts it: BACnet on virtual
    /// gate 99 with max master 3, searched once, so it lists the valves at addresses 1 to 3.
    /// </summary>
    public sealed class SearchedValves : IDisposable
    {
        public SearchedValves() : this(CommunicationProtocol.BACnet, 99, 3)
        {
        }

        /// <summary>The valves at addresses 1 to count behind a virtual gate.</summary>
        internal SearchedValves(CommunicationProtocol protocol, int gate, int count)
        {
            NoWpfApplication.Register();

            var locator = new ServiceLocator();
            locator.RegisterService<ICodeListService>(new CodeListService(null));
            locator.RegisterService<IDialogService>(null);
            var options = new AppOptionsService(new UserSettingsEntity());
            options.SetDependencies(locator);
            options.GeneralOptions.Protocol = protocol;
            options.GeneralOptions.Gates = gate;
            options.GeneralOptions.MaxMaster = count;
            options.GeneralOptions.AddressesFrom = 1;
            options.GeneralOptions.AddressesTo = count;
            locator.RegisterService<IAppOptionsService>(options);

            Service = new DeviceService(new ValveConfigurationSettingsDataSource());
            Service.SetDependencies(locator);
            Service.Initialize();
            // The firmware tab is shown, so no tab model reads the valves while the tests write.
            Service.SelectedTabChanged.NotifyObservers(SelectedTabContent.Bootloader);

            ShellCallback(() => Task.Run(() => Service.SearchDevices(() => { })).GetAwaiter().GetResult());
            SpinWait.SpinUntil(() => Service.Valves.Valves.Count == count, TimeSpan.FromSeconds(10));
            Valves = Service.Valves.Valves.OrderBy(v => v.ValveId).ToArray();
        }

        public DeviceService Service { get; }

        /// <summary>The listed valves by address.</summary>
        public ValveModelItem[] Valves { get; }

        /// <summary>
        /// Runs a command that ends by handing the shell's callback to WPF's dispatcher. No WPF
        /// application runs here, so that last step fails after the command's own work.
        /// </summary>
        public static void ShellCallback(Action command)
        {
            Xunit.Assert.Throws<NullReferenceException>(command);
        }

        public void Dispose()
        {
            Service.Dispose();
        }
    }
}
