/*
 * Base for bindable scalar sources. Each holds a name, a translatable display name, a unit, a
 * decimal-place setting and the block addresses for live and test values. Every setter except Id
 * raises PropertyChanged. Only the three-argument constructor resolves the i18n manager and
 * registers for display-name updates, and Unit relies on that manager.
 */
using DravaRia.AtgCommunication;
using BsonParser;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using Prism.Mvvm;

namespace WendyProfileModule.Interfaces
{
	/// <summary>
	/// Abstract class for Scalar Sources. Each Scalar type needs an instance of this class.
	/// </summary>
	public abstract class AbstractScalarSource : BindableBase
	{
		private readonly Ii18nManager i18n;

		protected string moduleId;
		/// <summary>
		/// -1 means no decimal places were chosen. IsDecimalPlacesSet tests for exactly that value,
		/// and assigning -1 again clears the setting.
		/// </summary>
		private int _decimalPlaces = -1;
		private string _name;
		private string _displayNameStringId;
		private string _displayName;
		private string _unitId;
		private BlockAddress _source;
		private BlockAddress _testSource;
		private ushort _id = default(ushort);

		public AbstractScalarSource(string name)
		{
			this._name = name;
		}

		public AbstractScalarSource(string name, string moduleId, string displayNameStringId)
		{
			this._name = name;
			this.moduleId = moduleId;
			i18n = ServiceLocator.Current.GetInstance<Ii18nManager>();

			// DisplayNameStringId raises PropertyChanged here, before the registration below hands
			// the manager the DisplayName selector.
			DisplayNameStringId = displayNameStringId;
			i18n.RegisterPropertyUpdate<AbstractScalarSource>(this, moduleId, displayNameStringId, x => x.DisplayName);
		}

		public virtual string Name
		{
			get { return _name; }
		}

		public virtual string DisplayNameStringId
		{
			get
			{
				return _displayNameStringId;
			}
			set
			{
				_displayNameStringId = value;
				RaisePropertyChanged();
			}
		}

		public virtual string DisplayName
		{
			get
			{
				return _displayName;
			}
			set
			{
				_displayName = value;
				RaisePropertyChanged();
			}
		}

		public virtual string Unit
		{
			get
			{
				// Derived from UnitId through the manager on each read, which is why the UnitId
				// setter also raises a change for Unit.
				return i18n.GetUnitName(UnitId);
			}
		}

		public virtual string UnitId
		{
			get
			{
				return _unitId;
			}
			set
			{
				_unitId = value;
				RaisePropertyChanged();
				RaisePropertyChanged("Unit");
			}
		}

		public virtual int DecimalPlaces
		{
			get
			{
				return _decimalPlaces;
			}
			set
			{
				_decimalPlaces = value;
				RaisePropertyChanged();
			}
		}

		public virtual bool IsDecimalPlacesSet
		{
			get
			{
				return _decimalPlaces != -1;
			}
		}

		public BlockAddress Source
		{
			get
			{
				return _source;
			}
			set
			{
				_source = value;
				RaisePropertyChanged();
			}
		}

		public BlockAddress TestSource
		{
			get
			{
				return _testSource;
			}
			set
			{
				_testSource = value;
				RaisePropertyChanged();
			}
		}

		public virtual ushort Id
		{
			get
			{
				return _id;
			}
			set
			{
				_id = value;
			}
		}
	}
}
