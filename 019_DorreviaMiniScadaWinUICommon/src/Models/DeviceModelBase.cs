/*
 * Batches change notifications for device models. NotifyDataChanged raises DataChanged at once
 * when no BeginUpdate is open; otherwise it marks the event as deferred, and one DataChanged fires
 * when the last EndUpdate closes.
 */
namespace Dorrevia.MiniScada.WinUI.Common.Models
{
    #region Using Directives

    using System;
    using Cynevex.Framework.WPF;

    #endregion

    public abstract class DeviceModelBase
    {
        #region Fields

        private int _updateCounter;
        private bool _isDataChangedNotificationDeferred;

        #endregion

        #region Methods

        internal void NotifyDataChanged()
        {
            if (_updateCounter == 0)
            {
                _dataChanged.Raise(this, EventArgs.Empty);
            }
            else
            {
                _isDataChangedNotificationDeferred = true;
            }
        }

        internal void BeginUpdate()
        {
            _updateCounter++;
        }

        /// <summary>
        /// For example, two BeginUpdate calls, three NotifyDataChanged calls and two EndUpdate
        /// calls give one DataChanged, on the second EndUpdate. Calls must pair with BeginUpdate:
        /// an unmatched EndUpdate leaves the counter below zero, and NotifyDataChanged then only
        /// defers.
        /// </summary>
        internal void EndUpdate()
        {
            _updateCounter--;

            if (_updateCounter == 0 && _isDataChangedNotificationDeferred)
            {
                _isDataChangedNotificationDeferred = false;
                NotifyDataChanged();
            }
        }

        #endregion

        #region Events

        public event EventHandler DataChanged
        {
            add
            {
                _dataChanged.Add(value);
            }

            remove
            {
                _dataChanged.Remove(value);
            }
        }
        #endregion

        #region Events

        private readonly FastSmartWeakEvent<EventHandler> _dataChanged =
            new FastSmartWeakEvent<EventHandler>();
        #endregion
    }
}
