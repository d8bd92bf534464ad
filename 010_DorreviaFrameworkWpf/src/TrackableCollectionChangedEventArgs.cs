using System;

namespace Dorrevia.Framework.Wpf
{
	/// <summary>
	/// Data of the Changed event of an ITrackableCollection.
	/// </summary>
	public class TrackableCollectionChangedEventArgs : EventArgs
	{
	}
}
