/*
 * Extension methods that decide whether a business logic object must be recreated, and that
 * release business logic or data access objects, treating WCF channels differently from plain
 * IDisposable objects.
 */
namespace Cynevex.Framework.Core.Utilities.Helpers
{
    #region Using Directives

    using System;
    using System.ServiceModel;
    using System.Xml.Linq;

    using Cynevex.Framework.Core.Interfaces;

    #endregion Using Directives

    public static class Extensions
    {
        #region Public Methods

        public static bool CreationRequired(this IBusinessLogicObject value)
        {
            var communicationObj = value as ICommunicationObject;

            if (communicationObj != null)
            {
                // A WCF object cannot be reopened once Closed or Faulted, so those states need a
                // new instance; every other state returns false.
                return communicationObj.State == CommunicationState.Closed
                    || communicationObj.State == CommunicationState.Faulted;
            }

            // Objects that are not channels need creation only when they are null; a null value
            // also reaches this line and returns true.
            return value == null;
        }

        /// <summary>
        /// Disposes the channel the specified channel.
        /// </summary>
        /// <param name="value">The value.</param>
        public static void Dispose(this IBusinessLogicObject value)
        {
            var client = value as IClientChannel;
            var disposable = value as IDisposable;

            if (client != null)
            {
                // Close on a faulted channel throws, so a faulted channel is aborted instead. The
                // return below skips IDisposable.Dispose, which for a channel would close it
                // again.
                if (client.State == CommunicationState.Faulted)
                {
                    client.Abort();
                }
                else
                {
                    client.Close();
                }

                return;
            }

            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        public static void Dispose(this IDataAccessObject value)
        {
            var disposable = value as IDisposable;

            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        #endregion Public Methods
    }
}
