/*
 * Observer list that holds receivers by weak reference. Register stores a receiver with a typed
 * handler, and NotifyObservers calls each live receiver's handler with the arguments. Entries
 * whose receivers were collected are removed before every notify, register and unregister. One
 * lock guards the list, but handlers run on a copy outside the lock, so a handler may register or
 * unregister without changing the list during the loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dorrevia.MiniScada.Interface;

namespace Dorrevia.MiniScada.Utilities
{
	public class Notification<TArgs> : INotification<TArgs>, INotification
	{
		/// <summary>
		/// Only receivers are held weakly; the handler delegates are held strongly, so a handler
		/// that captures its receiver keeps it alive.
		/// </summary>
		private readonly List<EventHandlerEntryBase> _eventHandlers = new List<EventHandlerEntryBase>();
		private readonly object _eventHandlersLock = new object();

		public void NotifyObservers(TArgs args)
		{
			RemoveHandlersForDeadReceivers();

			EventHandlerEntryBase[] eventHandlers;
			lock (_eventHandlersLock)
			{
				eventHandlers = _eventHandlers.ToArray();
			}
			foreach (EventHandlerEntryBase eventHandler in eventHandlers)
			{
				eventHandler.Raise(args);
			}
		}

		public void Clear()
		{
			lock (_eventHandlersLock)
			{
				_eventHandlers.Clear();
			}
		}

		private void RemoveHandlersForDeadReceivers()
		{
			// Register and Unregister call this while already holding the lock; Monitor locks are
			// re-entrant, so the nested lock does not block.
			lock (_eventHandlersLock)
			{
				EventHandlerEntryBase[] eventHandlers = _eventHandlers.ToArray();
				foreach (EventHandlerEntryBase eventHandler in eventHandlers)
				{
					if (!eventHandler.IsAlive)
					{
						_eventHandlers.Remove(eventHandler);
					}
				}
			}
		}

		private abstract class EventHandlerEntryBase
		{
			protected EventHandlerEntryBase(Type receiverType, object receiver, Action<object, TArgs> eventHandler)
			{
				ReceiverType = receiverType;
				ReceiverWeak = new WeakReference(receiver);
				EventHandler = eventHandler;
			}

			public Type ReceiverType { get; private set; }

			public bool IsAlive { get { return ReceiverWeak.IsAlive; } }

			public object Receiver { get { return ReceiverWeak.IsAlive ? ReceiverWeak.Target : null; } }

			private WeakReference ReceiverWeak { get; set; }
			private Action<object, TArgs> EventHandler { get; set; }

			public void Raise(TArgs args)
			{
				if (ReceiverWeak.IsAlive)
				{
					EventHandler(ReceiverWeak.Target, args);
				}
			}
		}

		private class EventHandlerEntry<T> : EventHandlerEntryBase
		{
			/// <summary>
			/// Wraps the typed handler so the base can store it as Action&lt;object, TArgs&gt;,
			/// casting the receiver back to T on each call.
			/// </summary>
			public EventHandlerEntry(T receiver, Action<T, TArgs> eventHandler)
				: base(typeof(T), receiver, (r, args) => eventHandler((T)r, args))
			{
			}
		}

		public void Register<T>(T observer, Action<T, TArgs> eventHandler)
		{
			lock (_eventHandlersLock)
			{
				RemoveHandlersForDeadReceivers();
				_eventHandlers.Add(new EventHandlerEntry<T>(observer, eventHandler));
			}
		}

		public void Unregister<T>(T receiver)
		{
			lock (_eventHandlersLock)
			{
				RemoveHandlersForDeadReceivers();

				// Matches on the static type T and on reference identity. Only the first match is
				// removed, so a receiver registered twice keeps one entry.
				EventHandlerEntryBase eventHandler = _eventHandlers.FirstOrDefault(eh => eh.ReceiverType == typeof(T) && eh.Receiver == (object)receiver);
				if (eventHandler != null)
				{
					_eventHandlers.Remove(eventHandler);
				}
			}
		}

		public void Register<T>(T receiver, Action<T> eventHandler)
		{
			Register(receiver, (r, args) => eventHandler(r));
		}
	}

	public class Notification : Notification<object>
	{
		public void NotifyObservers()
		{
			NotifyObservers(null);
		}
	}
}
