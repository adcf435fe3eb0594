/*
 * Binds one reflected model property to a list of choices. The property's SelectionAttribute names
 * another model property that supplies the items, plus an optional member whose value becomes each
 * item's display text. Setting Model subscribes to its changes, rebuilds PossibleValues and
 * computes display names. Value finds the item whose SelectionValue equals the property's current
 * value, and writes a chosen item back, converting its type when needed. Validation does nothing
 * for this kind of value.
 */
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDAVFramework.ViewModel;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using Prism.Events;
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;

namespace DAVFrameworkImplModule
{
    public class SelectionValueGetterSetter : AbstractSelectionValueGetterSetter
    {
		#region Fields

		//Precalc
		private Type _currentEnumType;

		private ObservableCollection<SelectionItem> _possibleValues = new ObservableCollection<SelectionItem>();
		private string selectionSrcName;
		private string displayMember;
		private readonly PropertyInfo pInfo;
		private object model;
		private readonly IEventAggregator _eventAggregator;
		private readonly Ii18nManager _i18nManager;
		private readonly ResourceDictionary localizedResources;

		#endregion Fields

		#region Constructors

		public SelectionValueGetterSetter(PropertyInfo pInfo, Ii18nManager i18nManager, IEventAggregator eventAggregator)
		{
			this.pInfo = pInfo;
			_currentEnumType = this.pInfo.PropertyType;

			IsReadOnly = this.pInfo.GetAttributeValue((ReadOnlyAttribute x) => x.IsReadOnly, false);

			if (!pInfo.CanWrite)
			{
				IsReadOnly = true;
			}

			// Any exception here is swallowed, leaving the instance with no culture subscription
			// and possibly no resource dictionary.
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
			}
		}

		#endregion Constructors

		#region Methods

		private void ModelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (pInfo != null && model != null && e.PropertyName == pInfo.Name)
			{
				RaisePropertyChanged(nameof(Value));
			}
			// The choice list is rebuilt when the source property itself changes. For example, if
			// SelectionScr is "Countries", a "Countries" change refills PossibleValues.
			if (e.PropertyName == selectionSrcName)
			{
				RefreshPossibleValues();
			}
			LocalizeMetadata();
		}

		/// <summary>
		/// The attribute names are reread for each new model. Refreshing before LocalizeMetadata
		/// means display names are computed over the new items.
		/// </summary>
		protected virtual void UpdateModelDependingValue()
		{

			selectionSrcName = pInfo.GetAttributeValue((SelectionAttribute x) => x.SelectionScr, null);
			displayMember = pInfo.GetAttributeValue((SelectionAttribute x) => x.DisplayMember, null);

			RefreshPossibleValues();

			LocalizeMetadata();

			RaisePropertyChanged(nameof(Value));
		}

		private void RefreshPossibleValues()
		{
			// The list is cleared in place, so bindings to the same collection instance see the
			// new items. The source value must implement IEnumerable or the cast throws, and null
			// items are skipped.
			PossibleValues.Clear();
			if (selectionSrcName != null && model != null)
			{
				var selectionSrc = model.GetType().GetProperty(selectionSrcName).GetValue(model);
				if (selectionSrc != null)
				{
					foreach (var item in (IEnumerable)selectionSrc)
					{
						if (item != null)
						{
							PossibleValues.Add(new SelectionItem()
							{
								SelectionValue = item,
								DisplayMember = displayMember,

								//while loading displayname object hasn't fired I18n who triggers Translation.
								//translation will be done later at "protected virtual void LocalizeMetadata()".
								SelectionDisplayName = item.ToString()
							});
						}
					}
				}
			}
		}

		/// <summary>
		/// Each display name comes from the DisplayMember property when the item has one, and
		/// otherwise from the item itself. If DisplayMember is "Name" and an item's Name is null,
		/// the text is "". An item without a Name property falls back to item.ToString().
		/// </summary>
		protected virtual void LocalizeMetadata()
		{
			foreach (var x in _possibleValues)
			{
				object item = x.SelectionValue;

				if (x.DisplayMember != null)
				{
					var displayProperty = x.SelectionValue.GetType().GetProperty(x.DisplayMember);
					if (displayProperty != null)
					{
						item = displayProperty.GetValue(x.SelectionValue);
					}
				}

				x.SelectionDisplayName = (item ?? "").ToString();
			}
		}

		/// <summary>
		/// Returns the resource string, or the key when there is no dictionary or no usable string
		/// entry.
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

		//Invoke in GUI ist nicht möglich da man die Ressource Dictionary hier ist aus der verweis auf die Ressource im GUI hat.
		private void OnCurrentCultureChanged(string currentCulture)
		{
			LocalizeMetadata();
		}
		#endregion Methods

		public override object Model
		{
			get => model;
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

		public override SelectionItem Value
		{
			// The match uses Equals on boxed values, so an int property holding 3 selects the item
			// whose SelectionValue is a boxed 3. If no item matches, the result is null.
			get => PossibleValues.FirstOrDefault(x => x.SelectionValue.Equals(pInfo.GetValue(model)));
			set
			{
				// A null selection writes nothing to the model.
				if (value is not null)
				{
					// bool is boxed - bool! != bool? - so throws an exception: InvalidCastException
					// https://docs.microsoft.com/en-us/dotnet/api/system.reflection.propertyinfo.setvalue?view=netframework-4.8
					// To enable by SelectionAttribute
					if (pInfo.PropertyType.IsAssignableFrom(value.SelectionValue.GetType()))
					{
						pInfo.SetValue(model, value.SelectionValue);
					}
					else
					{
						// When the item's type is not assignable to the property, ChangeType
						// converts it. For example, a long 5 becomes an int 5 for an int property.
						pInfo.SetValue(model, Convert.ChangeType(value.SelectionValue, pInfo.PropertyType));
					}

					RaisePropertyChanged(nameof(Value));
				}
			}
		}

		public override ObservableCollection<SelectionItem> PossibleValues { get => _possibleValues; protected set => _possibleValues = value; }

		/// <summary>
		/// Selections never add check results, and there is no validity state to clear.
		/// </summary>
		public override void Validate(ObservableCollection<CheckResult> checkResults)
		{
		}

		public override void ClearValidation()
		{
		}
	}
}
