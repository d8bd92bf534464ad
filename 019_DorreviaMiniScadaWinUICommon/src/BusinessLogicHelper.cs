/*
 * Static helpers that each create a business-logic object for one call (translations, user
 * settings, code lists) and return its result to UI code. Empty or missing async results are
 * replaced by empty dictionaries or default settings. Device discovery opens the given protocol
 * and passes on the devices it enumerates.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Dorrevia.MiniScada.Entities.CodeList;
using Dorrevia.MiniScada.Entities.Settings;
using Dorrevia.MiniScada.Interface;
using Dorrevia.MiniScada.Utilities.Logging;

namespace Dorrevia.MiniScada.WinUI.Common
{
   using System.Collections.Generic;
   using System.Collections.ObjectModel;
   using System.Globalization;
   using System.Linq;

   using Dorrevia.MiniScada.BusinessLogic;
   using Dorrevia.MiniScada.Entities;

   public static class BusinessLogicHelper
   {
      /// <summary>
      /// Each language name from the business layer becomes a CultureInfo wrapped in a
      /// LanguageEntity, in the order returned. A name .NET cannot resolve makes the CultureInfo
      /// constructor throw CultureNotFoundException, and the whole list fails.
      /// </summary>
      public static ReadOnlyCollection<LanguageEntity> GetLanguages()
      {
         using (var translations = new BusinessLogic.Translations())
         {
            var entities = new List<LanguageEntity>();

            var languageNames = translations.GetAllLanguages();

            var cultures = new Collection<CultureInfo>(languageNames.Select(x => new CultureInfo(x)).ToArray());

            foreach (var culture in cultures)
            {
               entities.Add(new LanguageEntity { Language = culture });
            }

            return entities.AsReadOnly();
         }
      }

      public static IDictionary<string, string> GetTranslations(LanguageEntity language)
      {
         if (language == null)
            throw new ArgumentNullException("language");

         using (var translations = new BusinessLogic.Translations())
         {
            // The lookup key is the culture's Name, for example "de-DE" for German (Germany).
            return translations.GetTranslations(language.Language.Name);
         }
      }

      public static async Task<Dictionary<string, string>> GetTranslationsAsync(string languageName)
      {
         BusinessLogic.Translations businessLogic = new BusinessLogic.Translations();

         var result = await businessLogic.GetTranslationsAsync(languageName);

         // Only the first result's dictionary is used. A null or empty result yields an empty
         // dictionary, so callers get no exception on this path.
         if (result == null || result.Count == 0)
         {
            return new Dictionary<string, string>();
         }

         return result[0].Translations;
      }

      public static async Task<UserSettingsEntity> GetUserSettingsAsync()
      {
         UserSettings2 businessLogic = new UserSettings2();

         var userSettings = await businessLogic.GetUserSettingsAsync();

         // A missing settings record is replaced by a fresh default entity, so callers get an
         // object rather than null.
         if (userSettings == null)
         {
            return new UserSettingsEntity();
         }

         return userSettings;
      }

      public static void SaveUserSettings(UserSettingsEntity userSettings)
      {
         using (UserSettings2 businessLogic = new UserSettings2())
         {
            businessLogic.SaveUserSettings(userSettings);
         }
      }

      public static AppCodeListEntities GetAppCodeList()
      {
         using (CodeListLogic codeListLogic = new CodeListLogic())
         {
            return codeListLogic.GetApplicationCodeLists;
         }
      }

      /// <summary>
      /// Provides list of connected devices
      /// </summary>
      /// <param name="protocol">Protocol instance</param>
      /// <param name="token">Cancellation token</param>
      /// <param name="progress">Progress instance</param>
      /// <returns>List of devices</returns>
      public static IEnumerable<IDevice> GetConnectedValves(IProtocol protocol, CancellationToken token, IProgress<int> progress)
      {
         // As an iterator, the method runs nothing until enumeration starts: Open is called on the
         // first MoveNext. Each device is then passed on as the protocol's Enumerate yields it,
         // with the token and progress handed to Enumerate unchanged.
         protocol.Open();

         foreach (IDevice valve in protocol.Enumerate(token, progress))
         {
            yield return valve;
         }
      }
   }
}
