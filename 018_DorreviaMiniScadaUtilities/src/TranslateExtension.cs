/*
 * WPF markup extension that supplies a translated string for a key and keeps its target up to
 * date. ProvideValue records the target object and property from the XAML service provider and
 * returns the manager's translation or DefaultValue. When the manager raises LocaleChanged, the
 * handler translates again and writes the result into the recorded dependency property or CLR
 * property. The Manager setter moves the event subscription, so only the current manager triggers
 * updates.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;
using Dorrevia.MiniScada.Utilities.Translations;

namespace Dorrevia.MiniScada.Utilities
{
	[MarkupExtensionReturnType(typeof(string))]
	public class TranslateExtension : MarkupExtension
	{
		#region private variables

		private string key;
		private DependencyObject targetObject;
		private DependencyProperty targetDependencyProperty;
		private PropertyInfo targetDotNetProperty;
		private string _defaultValue;
		private ViewTranslationManagerBase _manager;

		#endregion

		#region ctor

		public TranslateExtension()
		{
			key = "";
		}

		public TranslateExtension(string key)
		{
			this.key = key;
		}

		#endregion

		#region public members

		public ViewTranslationManagerBase Manager
		{
			get { return _manager; }
			set
			{
				if (_manager != null)
				{
					_manager.LocaleChanged -= OnViewTranslationManagerLocaleChanged;
				}

				_manager = value;

				if (_manager != null)
				{
					_manager.LocaleChanged += OnViewTranslationManagerLocaleChanged;
				}
			}
		}

		public string DefaultValue
		{
			get { return _defaultValue ?? string.Empty; }
			set { _defaultValue = value; }
		}

		public string Key
		{
			get { return key ?? string.Empty; }
			set { key = value; }
		}
	
		#endregion

		#region instance members

		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			// An empty key returns DefaultValue before any target is recorded, so later locale
			// changes leave that target unchanged.
			if (string.IsNullOrEmpty(key))
			{
				return DefaultValue;
			}

			if (serviceProvider == null)
			{
				throw new ArgumentNullException("serviceProvider");
			}

			var rootProvider = (IProvideValueTarget)serviceProvider.GetService(typeof(IProvideValueTarget));
			targetObject = rootProvider.TargetObject as DependencyObject;
			targetDependencyProperty = rootProvider.TargetProperty as DependencyProperty;
			// At most one of these two is non-null, since TargetProperty is either a
			// DependencyProperty or a PropertyInfo.
			targetDotNetProperty = rootProvider.TargetProperty as PropertyInfo;

			return GetValue();
		}

		private string GetValue()
		{
			// Without a manager the default text is shown; that is an empty string when no
			// DefaultValue is set.
			return Manager != null ? Manager.Translate(key, DefaultValue) : DefaultValue;
		}

		private void OnViewTranslationManagerLocaleChanged(object sender, EventArgs e)
		{
			// Targets that are not a DependencyObject were never recorded, so they receive no
			// updates.
			if (targetObject != null)
			{
				string resultString = null;

				string defaultValue = string.IsNullOrEmpty(DefaultValue) ? string.Empty : DefaultValue;

				if (string.IsNullOrEmpty(key))
				{
					resultString = defaultValue;
				}
				else
				{
					resultString = GetValue();
				}

				if (targetDependencyProperty != null)
				{
					targetObject.SetValue(targetDependencyProperty, resultString);
				}
				else if (targetDotNetProperty != null)
				{
					targetDotNetProperty.GetSetMethod().Invoke(targetObject, new object[] { resultString });
				}
			}
		}

		#endregion

	}
}
