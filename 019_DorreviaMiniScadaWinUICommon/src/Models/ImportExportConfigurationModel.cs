/*
 * Holds the metadata and the list of configurations for one import or export, each exposed as a
 * property that raises a change notification when it gets a different value. The defaults are a
 * single CSV-based configuration, a file name made unique with a GUID, a fixed description and
 * company string, an empty author and the time of construction. Dispose drops the list reference.
 * After that the Configurations getter hands out a fresh empty collection rather than null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Dorrevia.Framework.Wpf;
using Dorrevia.MiniScada.BusinessLogic.ValveConfiguration.Model;
using Dorrevia.MiniScada.Interface;

namespace Dorrevia.MiniScada.WinUI.Common.Models
{
    public class ImportExportConfigurationModel : ObservableObject, IDisposable
    {
        #region Private Fields

        /// <summary>
        /// Seeded with one entry, a default CSVConfiguration converted with AssignKey.Public, so a
        /// new model never starts with an empty list.
        /// </summary>
        private ObservableCollection<INovoConConfiguration> _configurations = new ObservableCollection<INovoConConfiguration>(new List<INovoConConfiguration>() { new CSVConfiguration().ToNovoConConfiguration(AssignKey.Public) });
        /// <summary>
        /// A new GUID per instance keeps default names distinct, giving a name of the form
        /// "Configuration {guid}.csv".
        /// </summary>
        private string _configurationFileName = string.Format("Configuration {0}.csv", System.Guid.NewGuid());
        private string _description = "SW 1.10";
        private string _author = "";
        private string _company = "Dorrevia A/S";
        /// <summary>
        /// Taken when the model is constructed, not when the import or export runs.
        /// </summary>
        private DateTime _date = DateTime.Now;
        #endregion

        #region Public Properties

        public ObservableCollection<INovoConConfiguration> Configurations
        {
            get
            {
                // Recreates an empty collection when the field is null, which happens after
                // Dispose or after a null assignment, so callers binding to this never receive
                // null.
                if (_configurations == null)
                {
                    _configurations = new ObservableCollection<INovoConConfiguration>();
                }
                return _configurations;
            }
            set
            {
                // This compares references, so only swapping in a different collection raises
                // "Configurations". Adding or removing items in the existing collection is
                // reported by the collection's own CollectionChanged instead.
                if (_configurations != value)
                {
                    _configurations = value;
                    OnPropertyChanged("Configurations");
                }
            }
        }

        public string ConfigurationFileName
        {
            get { return _configurationFileName; }
            set
            {
                if (_configurationFileName != value)
                {
                    _configurationFileName = value;
                    OnPropertyChanged("ConfigurationFileName");
                }
            }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                if (_description != value)
                {
                    _description = value;
                    OnPropertyChanged("Description");
                }
            }
        }

        public string Author
        {
            get { return _author; }
            set
            {
                if (_author != value)
                {
                    _author = value;
                    OnPropertyChanged("Author");
                }
            }
        }

        public string Company
        {
            get { return _company; }
            set
            {
                if (_company != value)
                {
                    _company = value;
                    OnPropertyChanged("Company");
                }
            }
        }

        public DateTime Date
        {
            get { return _date; }
            set
            {
                if (_date != value)
                {
                    _date = value;
                    OnPropertyChanged("Date");
                }
            }
        }
        #endregion

        #region Dispose Methods
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeat calls no-ops. Only the list reference is released; the
            // configurations inside it are not disposed.
            if (!disposedValue)
            {
                if (disposing)
                {
                    _configurations = null;
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
