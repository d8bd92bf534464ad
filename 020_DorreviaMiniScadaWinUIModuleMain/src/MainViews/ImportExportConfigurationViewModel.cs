#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Dorrevia.Framework.Wpf;
using Dorrevia.MiniScada.Entities.ValveConfiguration;
using Dorrevia.MiniScada.Interface;
using Dorrevia.MiniScada.WinUI.Common;
using Dorrevia.MiniScada.WinUI.Common.Interfaces.Services;
using Dorrevia.MiniScada.WinUI.Common.Models;

#endregion

namespace Dorrevia.MiniScada.WinUI.Module.Main.MainViews
{
    /// <summary>
    /// View model of the CSV import/export tab: configurations are read from and saved to a CSV
    /// file, written to the valves they are assigned to, and read from all valves.
    /// </summary>
    public class ImportExportConfigurationViewModel : MainUIViewModelBase
    {
        #region Private Fields

        private const string CsvFilter = "CSV files (*.csv)|*.csv|All files (*.*)|*.*";

        private IDeviceService _deviceService;
        private IDialogService _dialogService;
        private AssignKey _assignKey = AssignKey.DeviceID;
        private double _progress;
        private string _status;

        #endregion

        #region Constructors

        public ImportExportConfigurationViewModel(IServiceLocator serviceLocator)
            : base(serviceLocator)
        {
            AssignKeys = new[] { AssignKey.DeviceID, AssignKey.SlaveIDOrMACAddress };
            LoadFileCommand = new ViewModelCommand { Action = LoadFile };
            SaveFileCommand = new ViewModelCommand { Action = SaveFile };
            WriteToDevicesCommand = new AwaitableDelegateCommand(WriteToDevicesAsync);
            ReadFromDevicesCommand = new AwaitableDelegateCommand(ReadFromDevicesAsync);
        }

        #endregion

        #region Properties

        public ImportExportConfigurationModel Model
        {
            get { return _deviceService == null ? null : _deviceService.Valves.ImportExportConfiguration; }
        }

        /// <summary>
        /// The keys by which a loaded configuration is matched to a valve.
        /// </summary>
        public IList<AssignKey> AssignKeys { get; private set; }

        public AssignKey AssignKey
        {
            get { return _assignKey; }
            set
            {
                _assignKey = value;
                InvokePropertyChanged(() => AssignKey);
            }
        }

        public double Progress
        {
            get { return _progress; }
            private set
            {
                _progress = value;
                InvokePropertyChanged(() => Progress);
            }
        }

        public string Status
        {
            get { return _status; }
            private set
            {
                _status = value;
                InvokePropertyChanged(() => Status);
            }
        }

        public ICommand LoadFileCommand { get; private set; }

        public ICommand SaveFileCommand { get; private set; }

        public ICommand WriteToDevicesCommand { get; private set; }

        public ICommand ReadFromDevicesCommand { get; private set; }

        #endregion

        #region Methods

        protected override void SetupDependencies(IServiceLocator serviceLocator)
        {
            if (serviceLocator == null) throw new ArgumentNullException("serviceLocator");

            base.SetupDependencies(serviceLocator);

            _deviceService = serviceLocator.GetService<IDeviceService>();
            _dialogService = serviceLocator.GetService<IDialogService>();
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            _deviceService.ImportCSVConfigurationProgressChanged.Register(this, (vm, progress) => vm.Progress = progress);
            _deviceService.ImportCSVConfigurationContentChanged.Register(this, (vm, content) => vm.Status = content);
            InvokePropertyChanged(() => Model);
        }

        private void LoadFile()
        {
            string fileName = _dialogService.ShowBrowseFileDialog("Import CSV configuration", null, CsvFilter);
            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }

            INovoConConfigurationFile file = _deviceService.LoadNovoConConfigurationFile(fileName, AssignKey);
            if (file == null)
            {
                _dialogService.ShowMessage("The CSV file could not be read. Please check log file.");
                return;
            }

            Model.ConfigurationFileName = fileName;
            Model.Author = file.Author;
            Model.Company = file.Company;
            Model.Date = file.Date;
            Model.Description = file.Description;
            Model.Configurations = new ObservableCollection<INovoConConfiguration>(file.Configurations);
        }

        private void SaveFile()
        {
            string fileName = _dialogService.ShowSaveFileDialog("Export CSV configuration", null, CsvFilter);
            if (!string.IsNullOrEmpty(fileName))
            {
                Save(fileName);
            }
        }

        /// <summary>
        /// Writes the assigned configurations to their valves.
        /// </summary>
        private async Task WriteToDevicesAsync()
        {
            Progress = 0;
            string result = await _deviceService.ImportCSVConfigurationAsync(Model.Configurations);
            if (!string.IsNullOrEmpty(result))
            {
                Status = result;
            }
        }

        /// <summary>
        /// Reads the configuration of every valve into the list and saves it to a CSV file.
        /// </summary>
        private async Task ReadFromDevicesAsync()
        {
            string fileName = _dialogService.ShowSaveFileDialog("Export CSV configuration", null, CsvFilter);
            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }

            ICollection<INovoConConfiguration> configurations = await _deviceService.ExportCSVConfigurationAsync(fileName);
            if (configurations == null)
            {
                _dialogService.ShowMessage("Export was not successfully finished. Please check log file.");
                return;
            }

            Model.Configurations = new ObservableCollection<INovoConConfiguration>(configurations);
            Save(fileName);
        }

        private void Save(string fileName)
        {
            NovoConConfigurationFile file = new NovoConConfigurationFile
            {
                Author = Model.Author,
                Company = Model.Company,
                Date = Model.Date,
                Description = Model.Description,
                Configurations = Model.Configurations.ToList()
            };

            int count = _deviceService.SaveNovoConConfigurationFile(fileName, file);
            if (count < 0)
            {
                _dialogService.ShowMessage("Export was not successfully finished. Please check log file.");
            }
            else
            {
                Model.ConfigurationFileName = fileName;
                Status = string.Format("{0} configurations saved to {1}", count, fileName);
            }
        }

        #endregion
    }
}
