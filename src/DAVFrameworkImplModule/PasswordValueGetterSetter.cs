/*
 * Exposes one reflected property of a model object as a password value for an editor. Value reads
 * and writes the property through PropertyInfo, and returns null until Model is set. The Model
 * setter subscribes to the model's PropertyChanged and forwards changes of this property as Value
 * changes. Validate checks the value against a regular expression taken from the property's
 * IsPasswordAttribute and sets ValueIsValid. Culture-change events and model changes call
 * LocalizeMetadata, which derived classes override.
 */
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDAVFramework.ViewModel;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using log4net;
using Prism.Events;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;

namespace DAVFrameworkImplModule
{
	public class PasswordValueGetterSetter : AbstractPasswordValueGetterSetter
	{
		#region Fields

		private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		private readonly Func<object, bool> getIgnoreValidationIfEmpty;
		private readonly Ii18nManager _i18nManager;
		private readonly IEventAggregator _eventAggregator;
		private readonly PropertyInfo pInfo;
		private readonly ResourceDictionary localizedResources;
		private object model;
		private readonly IsPasswordAttribute _isPasswordAttribute;
		private bool _valueIsValid = true;
		#endregion Fields

		#region Constructors

		public PasswordValueGetterSetter(PropertyInfo pInfo, Ii18nManager i18nManager, IEventAggregator eventAggregator)
		{
			this.pInfo = pInfo;
			// ReadOnlyAttribute defaults to not read-only, but a property without a setter is
			// forced read-only below whatever the attribute says.
			IsReadOnly = this.pInfo.GetAttributeValue((ReadOnlyAttribute x) => x.IsReadOnly, false);
			if (!pInfo.CanWrite)
			{
				IsReadOnly = true;
			}

			// Any exception in this block, such as a null eventAggregator, is swallowed. The
			// instance then has no culture subscription, and localizedResources may stay null, so
			// LocalizeString returns keys unchanged.
			try
			{
				_i18nManager = i18nManager;
				var i18NAttribute = pInfo.DeclaringType.GetCustomAttribute<I18NAttribute>();
				if (i18NAttribute != null && _i18nManager != null)
				{
					localizedResources = _i18nManager.GetResourceDictionary(i18NAttribute.ModuleId);
				}
				_eventAggregator = eventAggregator;
				_eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged);
			}
			catch
			{
				// ignored
			}

			var containerType = this.pInfo.DeclaringType;
			_isPasswordAttribute = pInfo.GetCustomAttribute<IsPasswordAttribute>();

			if (_isPasswordAttribute is not null)
			{
				// The delegate is only called in CheckPasswordValidation. Validate reaches that
				// method only when an attribute named IsPasswordAttribute is on the property,
				// which is also when this assignment runs.
				getIgnoreValidationIfEmpty = MagicMark.HandleMagicMark<bool>(containerType, _isPasswordAttribute.IgnoreValidationIfEmpty, false);
			}
		}

		#endregion Constructors

		#region Methods

		/// <summary>
		/// Value is re-announced only for this property's name. LocalizeMetadata still runs on
		/// every property change of the model.
		/// </summary>
		private void ModelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (pInfo != null && model != null && e.PropertyName == pInfo.Name)
			{
				RaisePropertyChanged(nameof(Value));
			}
			LocalizeMetadata();
		}

		protected virtual void UpdateModelDependingValue()
		{
		}

		protected virtual void LocalizeMetadata()
		{
		}

		/// <summary>
		/// Returns the translated text, or the key itself when there is no dictionary, the key is
		/// missing, or the entry is null or not a string. For example, an absent "lblX" gives
		/// "lblX".
		/// </summary>
		protected string LocalizeString(string key)
		{
			string result = null;
			if (localizedResources != null && localizedResources.Contains(key) && localizedResources[key] != null)
			{
				result = localizedResources[key] as string;
			}
			return result ?? key;
		}
		private void OnCurrentCultureChanged(string currentCulture)
		{
			LocalizeMetadata();
		}
		#endregion Methods

		public override object Model
		{
			get => model;
			// The old model is unsubscribed first, so its later changes no longer raise Value
			// here. An empty property name registers for all of the model's property changes.
			// UpdateModelDependingValue runs before the notifications, so listeners see the new
			// model's state.
			set
			{
				// Notice when the model implements INotifyPropertyChanged to see wether the dependend Value has changed
				if (model != null && model is INotifyPropertyChanged)
				{
					PropertyChangedEventManager.RemoveHandler((INotifyPropertyChanged)model, ModelPropertyChanged, string.Empty);
				}
				model = value;
				if (model is INotifyPropertyChanged)
				{
					PropertyChangedEventManager.AddHandler((INotifyPropertyChanged)model, ModelPropertyChanged, string.Empty);
				}
				UpdateModelDependingValue();
				RaisePropertyChanged(nameof(Model));
				RaisePropertyChanged(nameof(Value));
			}
		}

		public override string Value
		{
			get
			{
				// value isn't resolved on wrong association of class and instance
				if (model != null && pInfo != null)
				{
					var value = pInfo.GetValue(model);
					if (value != null)
					{
						return value.ToString();
					}
					else
					{
						return null;
					}
				}
				else
				{
					return null;
				}
			}
			set
			{
				if (model != null && pInfo != null)
				{
					// Convert.ChangeType turns the edited string into the property's type. A
					// string property takes the value as it is, and a type that cannot be
					// converted throws.
					pInfo.SetValue(model, Convert.ChangeType(value, pInfo.PropertyType));
				}
			}
		}

		public override bool ValueIsValid
		{
			get => _valueIsValid;
			protected set => SetProperty(ref _valueIsValid, value, nameof(ValueIsValid));
		}

		/// <summary>
		/// Validates the password against the regular expression
		/// given by its IsPasswordAttribute.
		/// </summary>
		/// <returns> null if valid, otherwise the check result </returns>
		private CheckResult CheckPasswordValidation()
		{
			// A null password counts as valid. An empty one counts as valid only when the
			// model-dependent IgnoreValidationIfEmpty setting is true.
			if (Value is null)
			{
				return null;
			}

			var ignoreValidationIfEmpty = getIgnoreValidationIfEmpty(model);
			if (Value == "" && ignoreValidationIfEmpty)
			{
				return null;
			}

			// The attribute's second constructor argument is used as the regex pattern, and
			// Validate reads the first as the on/off flag. Both depend on the attribute's
			// constructor argument order.
			var passwordAttribute = pInfo.CustomAttributes.First(x => x.AttributeType.Name == "IsPasswordAttribute");

			if (passwordAttribute.ConstructorArguments[1].Value is not null)
			{
				try
				{
					// The match is capped at five seconds. A timeout is logged and reported with
					// its own message instead of a mismatch message.
					var match = Regex.IsMatch(Value,
										  passwordAttribute.ConstructorArguments[1].Value.ToString(),
										  RegexOptions.None,
										  TimeSpan.FromMilliseconds(5000));

					if (match == false)
					{
						var checkResult = new CheckResult();
						var template = _i18nManager.GetResourceDictionary("DAVFrameworkImplModule")["lblPasswordValidationX"] as string;
						// The localized template gets MaxPasswordLength as its {0} placeholder.
						checkResult.Message = string.Format(template, _isPasswordAttribute.MaxPasswordLength);
						checkResult.PropertyInfos.Add(pInfo);
						return checkResult;
					}
					else
					{
						return null;
					}
				}
				catch (RegexMatchTimeoutException ex)
				{
					Log.Error(ex);
					return new CheckResult()
					{
						Message = _i18nManager.GetResourceDictionary("DAVFrameworkImplModule")["lblPasswordValidationTookTooLong"] as string,
						PropertyInfos = { pInfo }
					};
				}
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Adds at most one CheckResult. If validation is disabled by the attribute flag, or the
		/// check passes, the value is marked valid.
		/// </summary>
		public override void Validate(ObservableCollection<CheckResult> checkResults)
		{
			CheckResult checkResult = null;
			// if validation enabled
			if (pInfo.CustomAttributes.Any(x => x.AttributeType.Name == "IsPasswordAttribute"
											&&
											(bool)x.ConstructorArguments[0].Value))
			{
				// Validate Password
				checkResult = CheckPasswordValidation();
			}

			if (checkResult is not null)
			{
				checkResults.Add(checkResult);
				ValueIsValid = false;
			}
			else
			{
				ValueIsValid = true;
			}
		}

		/// <summary>
		/// Only resets the flag. Results already added to a caller's collection stay there.
		/// </summary>
		public override void ClearValidation()
		{
			ValueIsValid = true;
		}
	}
}
