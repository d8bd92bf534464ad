/*
 * Holds an editable copy of the application's general options: program language, company details
 * and communication settings. LoadData copies an ApplicationOptionsEntity into the model and
 * resolves the stored language id against the code-list service's languages, with a culture-based
 * default. SaveData writes everything back and stores the language as its id. Only a change of
 * ProgramLanguage raises a notification; the other setters just store the value.
 */
using Dorrevia.MiniScada.Entities;
using Dorrevia.MiniScada.Entities.CodeList;
using Dorrevia.MiniScada.Entities.Settings;
using Dorrevia.MiniScada.Interface;
using Dorrevia.MiniScada.Utilities;
using Dorrevia.MiniScada.WinUI.Common.Interfaces.Services;
using System.Collections.Generic;
using System.Linq;

namespace Dorrevia.MiniScada.WinUI.Common.Services
{
   public class GeneralOptionsModel : ModelBase, IGeneralOptionsModel
   {
      readonly ICodeListService _codeListService;
      readonly ApplicationOptionsEntity _generalOptions;

      /// <summary>
      /// Stays null until LoadData finds code lists; SaveData stores null as id -1.
      /// </summary>
      LanguageCodeListEntity _programLanguage;
      readonly Notification _programLanguageChanged = new Notification();

      string _companyName;
      string _companyAddress;
      string _companyContact;
      string _companyPhone;
      string _companyMail;

      bool _hideConnectionDialog;
      int _gates;
      int _speed;
      int _coding;
      int _addressesFrom;
      int _addressesTo;
      int _maxMaster;
      int _sourceAddress;
      int _timeout;

      #region Constructors

      /// <summary>
      /// Both arguments must be non-null before LoadData runs, since it reads from each.
      /// </summary>
      public GeneralOptionsModel(ApplicationOptionsEntity generalOptions, ICodeListService codeListService)
      {
         _generalOptions = generalOptions;
         _codeListService = codeListService;
      }      

      #endregion

      #region Properties - Implementation of IGeneralOptions

      public LanguageCodeListEntity ProgramLanguage
      {
         get
         {
            return _programLanguage;
         }
         set
         {
            // Compared by reference unless LanguageCodeListEntity overloads !=, so assigning an
            // equal but distinct instance still raises ProgramLanguageChanged.
            if (_programLanguage != value)
            {
               _programLanguage = value;
               NotifyProgramLanguageChanged();
            }
         }
      }

      /// <inheritdoc />
      public string CompanyName
      {
         // The company, connection and communication setters store the value with no change check
         // and raise no notification.
         get { return _companyName; }
         set { _companyName = value; }
      }

      /// <inheritdoc />
      public string CompanyAddress
      {
         get { return _companyAddress; }
         set { _companyAddress = value; }
      }

      /// <inheritdoc />
      public string CompanyContact
      {
         get { return _companyContact; }
         set { _companyContact = value; }
      }

      /// <inheritdoc />
      public string CompanyPhone
      {
         get { return _companyPhone; }
         set { _companyPhone = value; }
      }

      /// <inheritdoc />
      public string CompanyMail
      {
         get { return _companyMail; }
         set { _companyMail = value; }
      }

      /// <inheritdoc />
      public bool HideConnectionDialog
      {
         get { return _hideConnectionDialog; }
         set { _hideConnectionDialog = value; }
      }

      /// <inheritdoc />
      public int Gates
      {
         get { return _gates; }
         set { _gates = value; }
      }

      /// <inheritdoc />
      public int Speed
      {
         get { return _speed; }
         set { _speed = value; }
      }

      /// <inheritdoc />
      public int Coding
      {
         get { return _coding; }
         set { _coding = value; }
      }

      /// <inheritdoc />
      public int AddressesFrom
      {
         get { return _addressesFrom; }
         set { _addressesFrom = value; }
      }

      /// <inheritdoc />
      public int AddressesTo
      {
         get { return _addressesTo; }
         set { _addressesTo = value; }
      }

      /// <inheritdoc />
      public int MaxMaster
      {
         get { return _maxMaster; }
         set { _maxMaster = value; }
      }

      /// <inheritdoc />
      public int SourceAddress
      {
         get { return _sourceAddress; }
         set { _sourceAddress = value; }
      }

      /// <inheritdoc />
      public int Timeout
      {
         get { return _timeout; }
         set { _timeout = value; }
      }

      /// <inheritdoc />
      public CommunicationProtocol Protocol { get; set; }

      #endregion

      #region Properties

      LanguageCodeListEntity DefaultProgramLanguage
      {
         get
         {
            // Hands the choice to LocalizationHelper, passing the full language list and a
            // predicate that asks each language whether it matches a culture, optionally at
            // neutral-culture level. LoadData checks for null code lists before this is read.
            return LocalizationHelper.GetDefaultLanguage(_codeListService.ApplicationCodeLists.Languages, (language, culture, compareNeutral) => language.Matches(culture, compareNeutral));
         }
      }

      #endregion      

      #region Methods - Implementation of IGeneralOptions

      public void LoadData()
      {
         // Without code lists the language is left as it was. With them, DefaultProgramLanguage is
         // evaluated as an argument even when the stored id matches, so the default lookup runs
         // every time.
         if (this._codeListService.ApplicationCodeLists != null)
            ProgramLanguage = GetCodeListEntity(this._codeListService.ApplicationCodeLists.Languages, this._generalOptions.ProgramLanguageId, DefaultProgramLanguage);
         // After loading, null company fields hold "" instead of null.
         CompanyName = _generalOptions.CompanyName ?? "";
         CompanyAddress = _generalOptions.CompanyAddress ?? "";
         CompanyContact = _generalOptions.CompanyContact ?? "";
         CompanyPhone = _generalOptions.CompanyPhone ?? "";
         CompanyMail = _generalOptions.CompanyMail ?? "";

         HideConnectionDialog = _generalOptions.HideConnectionDialog;
         // Communication settings are copied as stored, without range checks.
         Gates = _generalOptions.Gates;
         Speed = _generalOptions.Speed;
         Coding = _generalOptions.Coding;
         AddressesFrom = _generalOptions.AddressesFrom;
         AddressesTo = _generalOptions.AddressesTo;
         Timeout = _generalOptions.Timeout;
         Protocol = _generalOptions.Protocol;
         SourceAddress = _generalOptions.SourceAddress;
         MaxMaster = _generalOptions.MaxMaster;
      }

      public void SaveData()
      {
         // A null language is saved as id -1.
         _generalOptions.ProgramLanguageId = GetCodeListId(ProgramLanguage);
         _generalOptions.CompanyName = CompanyName;
         _generalOptions.CompanyAddress = CompanyAddress;
         _generalOptions.CompanyContact = CompanyContact;
         _generalOptions.CompanyPhone = CompanyPhone;
         _generalOptions.CompanyMail = CompanyMail;
         _generalOptions.HideConnectionDialog = HideConnectionDialog;
         _generalOptions.Gates = Gates;
         _generalOptions.Speed = Speed;
         _generalOptions.Coding = Coding;
         _generalOptions.AddressesFrom = AddressesFrom;
         _generalOptions.AddressesTo = AddressesTo;
         _generalOptions.SourceAddress = SourceAddress;
         _generalOptions.MaxMaster = MaxMaster;
         _generalOptions.Timeout = Timeout;
         _generalOptions.Protocol = Protocol;
      }

      #endregion

      #region Helpers

      static T GetCodeListEntity<T>(IEnumerable<T> values, int id, T defaultValue) where T : CodeListEntityBase
      {
         // The first entry with a matching Id wins. For example, ids {1, 2, 3} searched for id 5
         // find nothing and return defaultValue, which may itself be null. A null values sequence
         // makes FirstOrDefault throw ArgumentNullException.
         T value = values.FirstOrDefault(x => x.Id == id);

         if (value == null)
         {
            value = defaultValue;
         }

         return value;
      }

      static int GetCodeListId(CodeListEntityBase codeList)
      {
         // -1 marks no selection. On the next LoadData it matches no entry unless one has Id -1,
         // so the default language is chosen.
         return (codeList != null ? codeList.Id : -1);
      }

      private void NotifyProgramLanguageChanged()
      {
         // Raised from the ProgramLanguage setter, which includes the assignment made in LoadData.
         _programLanguageChanged.NotifyObservers();
      }

      /// <summary>
      /// Theme notifications have their own channel, separate from the language one; observers
      /// register through ThemeChanged.
      /// </summary>
      readonly Notification _themeChanged = new Notification();
      private void NotifyThemeChanged()
      {
         _themeChanged.NotifyObservers();
      }

      private void OnThemeChanged()
      {
         NotifyThemeChanged();
      }

      /// <summary>
      /// Observers subscribe here to react when the program language changes, for example on the
      /// first LoadData that sets a language.
      /// </summary>
      public INotification ProgramLanguageChanged
      {
         get { return _programLanguageChanged; }
      }

      public INotification ThemeChanged
      {
         get { return _themeChanged; }
      }
      #endregion
   }
}
