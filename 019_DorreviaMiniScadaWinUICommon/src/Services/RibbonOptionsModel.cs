namespace Dorrevia.MiniScada.WinUI.Common.Services
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Controls;

    using Dorrevia.MiniScada.Entities.Settings;
    using Infragistics.Windows.Ribbon;

    /// <summary>
    /// Ribbon state: whether it is minimized, where the quick access toolbar sits and which items
    /// it holds. The entity keeps the items as one comma-separated string of ribbon ids, such as
    /// "buttonNew,buttonOpen"; an item that stands for a ribbon group is written "id:RibbonGroup".
    /// </summary>
    public class RibbonOptionsModel
    {
        #region Fields

        private const char ItemSeparator = ',';
        private const char TypeSeparator = ':';

        private readonly RibbonOptionsEntety _ribbonOptions;
        private readonly Collection<QatElement> _qatElements = new Collection<QatElement>();

        #endregion

        #region Constructors

        public RibbonOptionsModel(RibbonOptionsEntety ribbonOptions)
        {
            if (ribbonOptions == null)
            {
                throw new ArgumentNullException("ribbonOptions");
            }

            _ribbonOptions = ribbonOptions;
        }

        #endregion

        #region Properties

        public bool IsRibbonMinimized { get; set; }

        public QuickAccessToolbarLocation QatLocation { get; set; }

        public Collection<QatElement> QatElements
        {
            get { return _qatElements; }
        }

        #endregion

        #region Methods

        public void LoadOptions()
        {
            IsRibbonMinimized = _ribbonOptions.IsRibbonMinimized;
            QatLocation = (QuickAccessToolbarLocation)_ribbonOptions.QatLocation;

            _qatElements.Clear();
            if (string.IsNullOrEmpty(_ribbonOptions.QatItems))
            {
                return;
            }

            foreach (string item in _ribbonOptions.QatItems.Split(new[] { ItemSeparator }, StringSplitOptions.RemoveEmptyEntries))
            {
                // An entry whose type cannot be read is dropped, so a damaged string loses only that
                // item.
                string[] parts = item.Split(TypeSeparator);
                QatPlaceholderToolType placeholderType = QatPlaceholderToolType.Tool;
                if (parts.Length == 1 || (parts.Length == 2 && Enum.TryParse(parts[1], out placeholderType)))
                {
                    _qatElements.Add(new QatElement(parts[0], placeholderType));
                }
            }
        }

        /// <summary>
        /// Takes the toolbar items from the ribbon's quick access toolbar; with saveToEntity the
        /// options are also copied into the user settings entity, ready to be saved.
        /// </summary>
        public void SaveOptions(ItemCollection items, bool saveToEntity)
        {
            if (items != null)
            {
                _qatElements.Clear();
                foreach (QatPlaceholderTool tool in items.OfType<QatPlaceholderTool>())
                {
                    _qatElements.Add(new QatElement(tool.TargetId, tool.TargetType));
                }
            }

            if (saveToEntity)
            {
                _ribbonOptions.IsRibbonMinimized = IsRibbonMinimized;
                _ribbonOptions.QatLocation = (int)QatLocation;
                _ribbonOptions.QatItems = string.Join(ItemSeparator.ToString(), _qatElements.Select(x =>
                    x.PlaceholderType == QatPlaceholderToolType.Tool ? x.Id : x.Id + TypeSeparator + x.PlaceholderType));
            }
        }

        #endregion
    }

    /// <summary>
    /// One quick access toolbar item: the id of the ribbon tool or group it stands for, and which
    /// of the two it is.
    /// </summary>
    public class QatElement
    {
        public QatElement(string id, QatPlaceholderToolType placeholderType)
        {
            Id = id;
            PlaceholderType = placeholderType;
        }

        public string Id { get; private set; }

        public QatPlaceholderToolType PlaceholderType { get; private set; }
    }
}
