/*
 * View model for the connection settings dialog. It offers lists of serial ports, speeds, codings
 * and numeric address ranges for selection, and holds the user's choices as notifying properties.
 * The constructor fills every list once, and after that the list setters are private, so only the
 * selections change. Changing Protocol also notifies IsBACnet, so views bound to it refresh. A
 * command opens the system Device Manager.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Dorrevia.Framework.Wpf;
using Dorrevia.MiniScada.Interface;
using Dorrevia.MiniScada.Utilities;
using Dorrevia.MiniScada.WinUI.Common;
using System.Diagnostics;

namespace Dorrevia.MiniScada.WinUI.Module.Main.Dialogs.ConnectionSettings
{
    /// <summary>
    /// Vieu model for ConnectionSettingsDialog.
    /// </summary>
    public class ConnectionSettingsDialogViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Shared by Protocol and the computed IsBACnet.
        /// </summary>
        private CommunicationProtocol _protocol;
        private ViewModelCommand _helpComPort = null;
        private bool _hideDialog = false;

        public ConnectionSettingsDialogViewModel(IServiceLocator serviceLocator) : base(serviceLocator)
        {
           // Called before Settings is copied, so the copy is taken after re-enumeration.
           ComGatesSettings.ReEnumeratePorts();
            // Each ObservableCollection copies the source list's items at this moment, so later
            // changes to those static lists do not show up in the dialog.
            ComPorts = new ObservableCollection<ComGatesSettings>(ComGatesSettings.Settings);
            ComSpeeds = new ObservableCollection<ComSpeedSettings>(ComSpeedSettings.settings);
            Codings = new ObservableCollection<ComPortSettings>(ComPortSettings.settings);
            AddressesFrom = new ObservableCollection<int>();
            AddressesTo = new ObservableCollection<int>();
            MaxMasters = new ObservableCollection<int>();
            SourceAddreses = new ObservableCollection<int>();
            // Starts at 1 and stops before 128, so AddressesFrom, AddressesTo and MaxMasters each
            // hold 1 through 127, which is 127 values.
            for (int i = 1; i < 128; i++)
            {
                AddressesFrom.Add(i);
                AddressesTo.Add(i);
                MaxMasters.Add(i);
            }
            // Starts at 0, so SourceAddreses holds 0 through 127, one entry more than the other
            // ranges.
            for (int i = 0; i < 128; i++)
            {
                SourceAddreses.Add(i);
            }

            this._helpComPort = new ViewModelCommand() { Action = new Action(this.OpenDeviceManager) };
        }

        public ICommand HelpComPort
        {
            get { return this._helpComPort; }
        }

        public CommunicationProtocol Protocol
        {
            get
            {
                return _protocol;
            }
            set
            {
                // An equal value is ignored, so setting the same protocol again raises no
                // notification.
                if (_protocol != value)
                {
                    _protocol = value;
                    InvokePropertyChanged(() => this.Protocol);
                    // IsBACnet has no setter and is computed from _protocol, so it must be
                    // notified here or bindings on it would stay stale.
                    InvokePropertyChanged(() => this.IsBACnet);
                }
            }
        }

        public bool IsBACnet
        {
            get
            {
                return _protocol == CommunicationProtocol.BACnet;
            }
        }

#region ComGates

        private ObservableCollection<ComGatesSettings> _comPorts;

        public ObservableCollection<ComGatesSettings> ComPorts
        {
            get
            {
                // Creates an empty list on demand, so the getter never returns null.
                if (_comPorts == null)
                {
                    _comPorts = new ObservableCollection<ComGatesSettings>();
                }

                return _comPorts;
            }
            private set
            {
                // Reference comparison: only a different collection instance raises the change.
                if (_comPorts != value)
                {
                    _comPorts = value;
                    InvokePropertyChanged(() => this.ComPorts);
                }
            }
        }

        private ComGatesSettings _selectedComPort;

        public ComGatesSettings SelectedComPort
        {
            get
            {
                return _selectedComPort;
            }
            set
            {
                // A null is ignored, so the previous selection stays and no notification is
                // raised, for example when a bound selector clears its selection.
                if (value != null)
                {
                    _selectedComPort = value;
                    InvokePropertyChanged(() => this.SelectedComPort);
                }
            }
        }

#endregion

#region ComSpeed

        private ObservableCollection<ComSpeedSettings> _comSpeeds;

        public ObservableCollection<ComSpeedSettings> ComSpeeds
        {
            get
            {
                if (_comSpeeds == null)
                {
                    _comSpeeds = new ObservableCollection<ComSpeedSettings>();
                }

                return _comSpeeds;
            }
            private set
            {
                if (_comSpeeds != value)
                {
                    _comSpeeds = value;
                    InvokePropertyChanged(() => this.ComSpeeds);
                }
            }
        }

        private ComSpeedSettings _selectedComSpeed;

        public ComSpeedSettings SelectedComSpeed
        {
            get
            {
                return _selectedComSpeed;
            }
            set
            {
                // Same null rule as SelectedComPort.
                if (value != null)
                {
                    _selectedComSpeed = value;
                    InvokePropertyChanged(() => this.SelectedComSpeed);
                }
            }
        }

#endregion

#region Coding

        private ObservableCollection<ComPortSettings> _codings;

        public ObservableCollection<ComPortSettings> Codings
        {
            get
            {
                if (_codings == null)
                {
                    _codings = new ObservableCollection<ComPortSettings>();
                }

                return _codings;
            }
            private set
            {
                if (_codings != value)
                {
                    _codings = value;
                    InvokePropertyChanged(() => this.Codings);
                }
            }
        }

        private ComPortSettings _selectedCoding;

        public ComPortSettings SelectedCoding
        {
            get
            {
                return _selectedCoding;
            }
            set
            {
                // Same null rule as SelectedComPort.
                if (value != null)
                {
                    _selectedCoding = value;
                    InvokePropertyChanged(() => this.SelectedCoding);
                }
            }
        }

#endregion

#region AddressesFrom
        private ObservableCollection<int> _addressesFrom;

        public ObservableCollection<int> AddressesFrom
        {
            get
            {
                if (_addressesFrom == null)
                {
                    _addressesFrom = new ObservableCollection<int>();
                }

                return _addressesFrom;
            }
            private set
            {
                if (_addressesFrom != value)
                {
                    _addressesFrom = value;
                    InvokePropertyChanged(() => this.AddressesFrom);
                }
            }
        }

        private int _addressFrom;

        public int AddressFrom
        {
            get
            {
                return _addressFrom;
            }
            set
            {
                // Any int is stored without being checked against AddressesFrom, and
                // PropertyChanged is raised on every assignment, even when the value is unchanged.
                _addressFrom = value;
                InvokePropertyChanged(() => this.AddressFrom);
            }
        }
#endregion

#region AddressesTo
        private ObservableCollection<int> _addressesTo;

        public ObservableCollection<int> AddressesTo
        {
            get
            {
                if (_addressesTo == null)
                {
                    _addressesTo = new ObservableCollection<int>();
                }

                return _addressesTo;
            }
            private set
            {
                if (_addressesTo != value)
                {
                    _addressesTo = value;
                    InvokePropertyChanged(() => this.AddressesTo);
                }
            }
        }

        private int _addressTo;

        public int AddressTo
        {
            get
            {
                return _addressTo;
            }
            set
            {
                // Like AddressFrom, it is unchecked against AddressesTo and notifies on every
                // assignment.
                _addressTo = value;
                InvokePropertyChanged(() => this.AddressTo);
            }
        }
#endregion

#region MaxMaster
        private ObservableCollection<int> _maxMasters;

        public ObservableCollection<int> MaxMasters
        {
            get
            {
                if (_maxMasters == null)
                {
                    _maxMasters = new ObservableCollection<int>();
                }

                return _maxMasters;
            }
            private set
            {
                if (_maxMasters != value)
                {
                    _maxMasters = value;
                    InvokePropertyChanged(() => this.MaxMasters);
                }
            }
        }

        private int _maxMaster;

        public int MaxMaster
        {
            get
            {
                return _maxMaster;
            }
            set
            {
                // Stores any int; the MaxMasters list only limits what a bound selector offers.
                _maxMaster = value;
                InvokePropertyChanged(() => this.MaxMaster);
            }
        }
#endregion

#region SourceAddreses
        private ObservableCollection<int> _sourceAddreses;

        public ObservableCollection<int> SourceAddreses
        {
            get
            {
                if (_sourceAddreses == null)
                {
                    _sourceAddreses = new ObservableCollection<int>();
                }

                return _sourceAddreses;
            }
            private set
            {
                if (_sourceAddreses != value)
                {
                    _sourceAddreses = value;
                    InvokePropertyChanged(() => this.SourceAddreses);
                }
            }
        }

        private int _sourceAddress;

        public int SourceAddress
        {
            get
            {
                return _sourceAddress;
            }
            set
            {
                // Stores any int; SourceAddreses, including 0, only limits what a bound selector
                // offers.
                _sourceAddress = value;
                InvokePropertyChanged(() => this.SourceAddress);
            }
        }
#endregion

        public bool HideDialog
        {
            get
            {
                return _hideDialog;
            }
            set
            {
                // Notifies on every assignment, even when the value is unchanged.
                _hideDialog = value;
                InvokePropertyChanged(() => this.HideDialog);
            }
        }

        private void OpenDeviceManager()
        {

            // Process.Start hands the console file name to the Windows shell, which opens Device
            // Manager; it throws if the process cannot be started.
            Process.Start("devmgmt.msc");
        }

    }
}
