/*
 * Groups user settings: ribbon state, application and communication options, and main-window
 * placement, plus a holder for one language's translation table. UserSettingsEntity exposes the
 * three option groups through getters that create an empty object on first read. A settings object
 * with a missing section therefore gives callers default values (zero, false or null) instead of a
 * null group. Setting a group to null only restarts that lazy creation.
 */
using System.Collections.Generic;
using Dorrevia.MiniScada.Interface;

namespace Dorrevia.MiniScada.Entities.Settings
{
    /// <summary>
    /// Ribbon state kept as plain values; QatItems is one string, and no format for it is defined
    /// here.
    /// </summary>
    public class RibbonOptionsEntety
    {
        public bool IsRibbonMinimized { get; set; }
        public int QatLocation { get; set; }
        public string QatItems { get; set; }
    }

    /// <summary>
    /// Program language, communication protocol and its numeric parameters, company contact
    /// details, and last-updated version markers. No field is validated here, so ranges such as
    /// AddressesFrom to AddressesTo hold whatever the caller stores.
    /// </summary>
    public class ApplicationOptionsEntity
    {
        public int ProgramLanguageId { get; set; }

        public CommunicationProtocol Protocol { get; set; }

        public int Gates { get; set; }

        public int Speed { get; set; }

        public int Coding { get; set; }

        public int AddressesFrom { get; set; }

        public int AddressesTo { get; set; }

        public int SourceAddress { get; set; }

        public int MaxMaster { get; set; }

        public int Timeout { get; set; }
        public string CompanyName { get; set; }

        public string CompanyAddress { get; set; }

        public string CompanyContact { get; set; }

        public string CompanyPhone { get; set; }

        public string CompanyMail { get; set; }

        public bool HideConnectionDialog { get; set; }

        public string FirmwareVersionLastUpdated { get; set; }

        public string ATParametersVersionLastUpdated { get; set; }
    }

    /// <summary>
    /// Window position and size; each value is zero or false until set.
    /// </summary>
    public class BasicWindowSettingsEntity
    {
        public bool IsMaximized { get; set; }

        public int Left { get; set; }

        public int Top { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }
    }

    /// <summary>
    /// One language's key-to-text table. The dictionary passed to the constructor is stored as the
    /// same reference, not copied, and the private setter keeps it from being replaced. A null
    /// argument is accepted as is.
    /// </summary>
    public class LanguageTranslation
    {
        public LanguageTranslation(Dictionary<string, string> translations)
        {
            this.Translations = translations;
        }
        public string LanguageName { get; set; }
        public bool IsDefaultLanguage { get; set; }
        public Dictionary<string, string> Translations { get; private set; }
    }

    public class UserSettingsEntity
    {
        private ApplicationOptionsEntity _applicationOptions;
        private BasicWindowSettingsEntity _windowSettings;
        private RibbonOptionsEntety _ribonOptions;

        public bool IsNewSettingsFile { get; set; }

        public ApplicationOptionsEntity ApplicationOptions
        {
            get
            {
                if (_applicationOptions == null)
                {
                    _applicationOptions = new ApplicationOptionsEntity();
                }
                return _applicationOptions;
            }
            set
            {
                _applicationOptions = value;
            }
        }

        public BasicWindowSettingsEntity WindowSettings
        {
            get
            {
                if (_windowSettings == null)
                {
                    _windowSettings = new BasicWindowSettingsEntity();
                }
                return _windowSettings;
            }
            set
            {
                _windowSettings = value;
            }
        }

        public RibbonOptionsEntety RibonOptions
        {
            get
            {
                if (_ribonOptions == null)
                {
                    _ribonOptions = new RibbonOptionsEntety();
                }
                return _ribonOptions;
            }
            set
            {
                _ribonOptions = value;
            }
        }
    }


}
