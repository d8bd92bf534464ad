using System;
using System.Diagnostics.CodeAnalysis;

using Cynevex.Framework.Core.Utilities;

using Dorrevia.MiniScada.DataAccess.Translations;

namespace Dorrevia.MiniScada.BusinessLogic
{
    /// <summary>
    /// Base class for all of Dorrevia.MiniScada.BusinessLogic business objects.
    /// </summary>
    /// <remarks>
    /// All business logic objects inherits from <see cref="BusinessLogicObject"/>, so
    /// this object is the most abstract one in a object inheritance tree.
    /// </remarks>
    /// <seealso cref="Cynevex.Framework.Base.BusinessLogic.BusinessLogicObject"/>
    public abstract class BusinessLogicObject : Cynevex.Framework.Base.BusinessLogic.BusinessLogicObject
    {
        #region Private Members

        /// <summary>
        /// The data access object instance.
        /// </summary>
        /// <remarks>
        /// Lazy instantiate.
        /// </remarks>
        private ITranslationFile _translationDataAccess;

        /// <summary>
        /// Flag that checks whether Dispose has been called of this instance.
        /// </summary>
        private bool _disposed;

        #endregion

        #region Protected Properties

        /// <summary>
        /// Gets the translation data access object.
        /// </summary>
        /// <remarks>
        /// If the <see cref="_translationDataAccess"/> field is null, a new instance is
        /// created, otherwise the current field value is reused.
        /// </remarks>
        protected ITranslationFile TranslationDataAccess
        {
            get
            {
                // Created on first access and reused afterwards; Dispose clears the field, so a
                // later access would create a new instance.
                if (_translationDataAccess == null)
                {
                    _translationDataAccess = GetDataAccessObject<ITranslationFile>(typeof(TranslationFile));
                }

                return _translationDataAccess;
            }
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Releases the unmanaged resources used by this business logic object.
        /// </summary>
        /// <param name="disposing">
        /// <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // Only the first Dispose call clears fields, but the base implementation still runs on
            // every call.
            if (!_disposed)
            {
                if (disposing)
                {
                    // The reference is only cleared here and is not disposed by this class.
                    if (_translationDataAccess != null) _translationDataAccess = null;
                }
            }

            _disposed = true;

            // Call base class implementation.
            base.Dispose(disposing);
        }

        #endregion
    }
}
