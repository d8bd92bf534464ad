using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Cynevex.Framework.WPF
{
	/// <summary>
	/// Event whose handlers are held weakly: the object a handler belongs to is not kept alive by
	/// the event, and once it is collected its handler is dropped. T is the handler's delegate
	/// type, taking a sender and event arguments.
	/// </summary>
	public sealed class FastSmartWeakEvent<T> where T : class
	{
		private readonly List<HandlerEntry> _entries = new List<HandlerEntry>();
		private readonly object _entriesLock = new object();

		public void Add(T handler)
		{
			Delegate d = handler as Delegate;
			if (d == null)
			{
				return;
			}

			lock (_entriesLock)
			{
				RemoveDeadEntries();
				foreach (Delegate single in d.GetInvocationList())
				{
					_entries.Add(new HandlerEntry(single.Target, single.Method));
				}
			}
		}

		/// <summary>
		/// Removes one registration of each method that the handler holds.
		/// </summary>
		public void Remove(T handler)
		{
			Delegate d = handler as Delegate;
			if (d == null)
			{
				return;
			}

			lock (_entriesLock)
			{
				RemoveDeadEntries();
				foreach (Delegate single in d.GetInvocationList())
				{
					HandlerEntry entry = _entries.Find(x => x.Matches(single.Target, single.Method));
					if (entry != null)
					{
						_entries.Remove(entry);
					}
				}
			}
		}

		/// <summary>
		/// Calls the handlers whose objects are still alive, in the order they were added.
		/// </summary>
		public void Raise(object sender, EventArgs e)
		{
			HandlerEntry[] entries;
			lock (_entriesLock)
			{
				RemoveDeadEntries();
				entries = _entries.ToArray();
			}

			foreach (HandlerEntry entry in entries)
			{
				entry.Invoke(sender, e);
			}
		}

		private void RemoveDeadEntries()
		{
			_entries.RemoveAll(x => !x.IsAlive);
		}

		private sealed class HandlerEntry
		{
			private readonly WeakReference _target;
			private readonly MethodInfo _method;

			public HandlerEntry(object target, MethodInfo method)
			{
				// A static handler has no target and stays registered until removed.
				_target = target == null ? null : new WeakReference(target);
				_method = method;
			}

			public bool IsAlive
			{
				get { return _target == null || _target.IsAlive; }
			}

			public bool Matches(object target, MethodInfo method)
			{
				object current = _target == null ? null : _target.Target;
				return _method == method && ReferenceEquals(current, target);
			}

			public void Invoke(object sender, EventArgs e)
			{
				object target = null;
				if (_target != null)
				{
					target = _target.Target;
					if (target == null)
					{
						return;
					}
				}

				try
				{
					_method.Invoke(target, new object[] { sender, e });
				}
				catch (TargetInvocationException ex)
				{
					// The handler's own exception is passed on with its stack trace.
					ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
				}
			}
		}
	}
}
