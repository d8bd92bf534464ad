using System;
using System.Collections.Generic;

namespace Dorrevia.Framework.Wpf
{
	/// <summary>
	/// Allows tracking changes to a collection of items.
	/// </summary>
	public interface ITrackableCollection<T> : IEnumerable<T>
	{
		/// <summary>
		/// Invoked after an item is changed, or the collection is cleared.
		/// </summary>
		event EventHandler<TrackableCollectionChangedEventArgs> Changed;

		/// <summary>
		/// Causes a collection to stop raising the Changed event 
		/// until EndUpdate is called.
		/// </summary>
		void BeginUpdate();

		/// <summary>
		/// Causes a collection to resume raising the Changed event
		/// after a call to BeginUpdate.
		/// </summary>
		void EndUpdate();
	}

}
