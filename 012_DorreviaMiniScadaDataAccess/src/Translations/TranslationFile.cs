using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.IO;

using Dorrevia.MiniScada.Utilities;
using Dorrevia.MiniScada.Utilities.Translations.TranslationProviders;

namespace Dorrevia.MiniScada.DataAccess.Translations
{
    /// <summary>
    /// This class provides the functionality for loading translations from the *.pat file.
    /// It implements the IDataAccessObject to be able to link the method from UI with method in this class
    /// </summary>
    public class TranslationFile : ITranslationFile, Cynevex.Framework.Core.Interfaces.IDataAccessObject
    {
        /// <summary>
        /// provider for reading the translations
        /// </summary>
        private readonly ITranslationsProvider _provider;

        /// <summary>
        /// constructor
        /// </summary>
        public TranslationFile()
        {
            // The file format is fixed to the PAT provider here; another format needs a different
            // provider at this point.
            _provider = new PatTranslationsProvider();
        }

        /// <summary>
        /// Return the full path to the file. To make sure that the file is always in the same path as the programs,
        /// the program files directory has to be included
        /// </summary>
        private static string TranslationFilePath
        {
            get
            {
                // A missing key yields null, and Path.Combine then throws ArgumentNullException on
                // every translation call. A rooted setting replaces the program files directory
                // entirely, because Path.Combine discards the first part.
                var path = ConfigurationManager.AppSettings["Dorrevia.MiniScada.TranslationsPath"];
                return Path.Combine(Globals.ProgramFilesDirectory, path);
            }
        }

        /// <summary>
        /// Return the all translations for given language
        /// </summary>
        /// <param name="cultureInfo">The culture info</param>
        /// <returns>The dictionary containing all the labels to be translated</returns>
        public Dictionary<string, string> GetTranslations(CultureInfo cultureInfo)
        {
            // The path is resolved again on every call, so a bad setting fails here, not in the
            // constructor.
            return _provider.GetLanguageTranslations(TranslationFilePath, cultureInfo);
        }

        /// <summary>
        /// Returns all languages available in the translation file
        /// </summary>
        /// <returns>Collection od the CultureInfo objects</returns>
        public Collection<CultureInfo> GetAllLanguages()
        {
            return _provider.GetAllLanguages(TranslationFilePath);
        }

        #region IDataAccessObject members

        /// <summary>
        /// file is always available, never locked
        /// </summary>
        public bool IsConnected
        {
            get
            {
                // The file's existence is not checked, so this is true even when the file is
                // absent; read failures show up in GetTranslations or GetAllLanguages instead.
                return true;
            }
        }

        /// <summary>
        /// As we do not have transactions, these methods will generate an exception in the case 
        /// someone uses them
        /// </summary>
        /// <param name="isolationLevel"></param>
        /// <returns></returns>
        public IDbTransaction BeginTransaction(IsolationLevel isolationLevel)
        {
            // Transactions throw NotSupportedException, so code that drives data access objects
            // generically must skip transactions for this file.
            throw new NotSupportedException();
        }

        /// <summary>
        /// As we do not have transactions, these methods will generate an exception in the case 
        /// someone uses them
        /// </summary>
        /// <returns></returns>
        public IDbTransaction BeginTransaction()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// As we do not have transactions, these methods will generate an exception in the case 
        /// someone uses them
        /// </summary>
        /// <param name="transaction"></param>
        /// <returns></returns>
        public bool CommitTransaction(ref IDbTransaction transaction)
        {
            // Throws before the ref argument is assigned, so the caller's variable keeps its
            // value.
            throw new NotSupportedException();
        }

        /// <summary>
        /// As we do not have transactions, these methods will generate an exception in the case 
        /// someone uses them
        /// </summary>
        /// <param name="transaction"></param>
        /// <returns></returns>
        public bool RollbackTransaction(ref IDbTransaction transaction)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
