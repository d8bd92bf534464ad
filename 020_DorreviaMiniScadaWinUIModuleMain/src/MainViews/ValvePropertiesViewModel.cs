#region Using Directives

using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Dorrevia.Framework.Wpf;
using Dorrevia.MiniScada.WinUI.Common;
using Dorrevia.MiniScada.WinUI.Common.Interfaces.Services;
using Dorrevia.MiniScada.WinUI.Common.Models;

#endregion

namespace Dorrevia.MiniScada.WinUI.Module.Main.MainViews
{
    /// <summary>
    /// View model of the browser tab: every property of the selected valve, whose writable values
    /// can be edited.
    /// </summary>
    public class ValvePropertiesViewModel : MainUIViewModelBase
    {
        #region Private Fields

        private IDeviceService _deviceService;

        #endregion

        #region Constructors

        public ValvePropertiesViewModel(IServiceLocator serviceLocator)
            : base(serviceLocator)
        {
            Properties = new ObservableCollection<ValvePropertyViewModel>();
        }

        #endregion

        #region Properties

        public ObservableCollection<ValvePropertyViewModel> Properties { get; private set; }

        #endregion

        #region Methods

        protected override void SetupDependencies(IServiceLocator serviceLocator)
        {
            if (serviceLocator == null) throw new ArgumentNullException("serviceLocator");

            base.SetupDependencies(serviceLocator);

            _deviceService = serviceLocator.GetService<IDeviceService>();
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            _deviceService.Valves.ValveProperties.ValveProperties.CollectionChanged += ValveProperties_CollectionChanged;
        }

        /// <summary>
        /// The rows follow the model's list of the selected valve's properties.
        /// </summary>
        private void ValveProperties_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Properties.Clear();
            foreach (ValvePropertiesModelItem item in _deviceService.Valves.ValveProperties.ValveProperties.ToList())
            {
                Properties.Add(new ValvePropertyViewModel(item));
            }
        }

        #endregion
    }

    /// <summary>
    /// A row of the browser tab. An edited value is written to the device.
    /// </summary>
    public class ValvePropertyViewModel : ViewModelBase
    {
        public ValvePropertyViewModel(ValvePropertiesModelItem item)
        {
            Item = item;
            Item.DataChanged += Item_DataChanged;
        }

        public ValvePropertiesModelItem Item { get; private set; }

        public string Value
        {
            get { return Item.PropertyValue; }
            set
            {
                Item.SetPropertyValue(value);
                InvokePropertyChanged(() => Value);
            }
        }

        public bool IsReadOnly
        {
            get { return !Item.IsWritable; }
        }

        private void Item_DataChanged(object sender, EventArgs e)
        {
            InvokePropertyChanged(() => Value);
        }
    }
}
