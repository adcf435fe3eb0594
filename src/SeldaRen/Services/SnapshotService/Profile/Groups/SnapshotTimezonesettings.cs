/*
 * Holds the time zone choice of a snapshot service profile: the selected zone and whether daylight
 * saving time applies, read from and written to the "Config.Timezone" BSON node. A ChangeDetector
 * watching both properties drives HasChanges, and its baseline is taken again after each load so
 * loaded values count as unchanged. On save, the zone id, the effective DST flag and a table built
 * by TimeZoneHelper for the chosen zone are written together. One config group exposes both
 * properties in the editor.
 */
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using CommonAdministrativeInterface.Reporting;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Profile;
using Prism.Mvvm;
using System.ComponentModel;
using System;
using WendyBaseInterface.Config;
using WendyBaseInterface.WendyProfile;
using WendyProfilModule.Groups;
using SeldaRen.Services.SnapshotService.Profile.TimeZone;

namespace SeldaRen.Services.SnapshotService.Profile.Groups
{
	/// <summary>
	/// Einstellungen der SnapshotServiceProfil-Gruppe "TimeZone"
	/// </summary>
	[I18N("SeldaRen")]
	public class SnapshotTimezonesettings : BindableBase, IResetCustomSetting, IProfilePart
	{
		#region Felder

		AbstractConfigProfile _profile;
		Dictionary<string, bool> _customSettings = new Dictionary<string, bool>();
		IEnumerable<ProfileConfigGroup> _configGroups;
		ChangeDetector<SnapshotTimezonesettings> _changeDetector;
		bool _hasChanges;

		#endregion

		#region Konstruktor

		/// <summary>
		/// Erzeugt einen neue Instanz der Klasse SnapshotTimezonesettings
		/// </summary>
		public SnapshotTimezonesettings()
		{
			// The first baseline is taken on the defaults: the local zone with DST on.
			this.InitChangeDetector();
		}

		#endregion //Konstructor

		#region IResetCustomSetting
		public void ResetCustomSetting(string groupName)
		{
		}

		public bool HasCustomSettings(string groupName)
		{
			// Reports false for every group name, whatever _customSettings holds.
			return false;
		}

		public bool GetCustomSettings(string groupName)
		{
			// An unknown group name reads as false.
			return this._customSettings.ContainsKey(groupName) && this._customSettings[groupName];
		}

		public void SetCustomSettings(string groupName, bool value)
		{
			this._customSettings[groupName] = value;
			// An empty property name tells listeners that all properties may have changed.
			this.RaisePropertyChanged("");
		}
		#endregion


		#region Eigenschaften
		/// <summary>
		/// Liefert das zugeordnete Profil
		/// </summary>
		public AbstractConfigProfile Profile
		{
			get => this._profile;
			set => this._profile = value;
		}

		/// <summary>
		/// Liefert das SnapshotServiceProfile
		/// </summary>
		public SnapshotServiceProfile SnapshotServiceProfile
		{
			get { return this.Profile as SnapshotServiceProfile; }
		}

		/// <summary>
		/// Profileingenschaften
		/// </summary>
		public IEnumerable<ProfileConfigGroup> ConfigGroups
		{
			get { return this._configGroups ??= this.CreateConfigGroups(); }
		}

		/// <summary>
		/// Profileigenschaften erstellen
		/// </summary>
		/// <returns></returns>
		protected IEnumerable<ProfileConfigGroup> CreateConfigGroups()
		{
			var ret = new List<ProfileConfigGroup>();

			var timeZoneGr = new WendyDavConfigGroup(this, "^TimeZone$", "^TimeZone_O$", "SeldaRen", "lblTimeZone", OverviewColumn.Input, ChannelEnum.NoChannel, GroupType.Undefined);
			ret.Add(timeZoneGr);

			return ret;
		}

		/// <summary>
		/// Available TimeZones
		/// </summary>
		public IEnumerable<TimeZoneInfo> AvailableTimeZones
		{
			get
			{
				// Queried again on every read; ReadFromConfig looks up the stored id in this set.
				return TimeZoneHelper.GetTimezones();
			}
		}


		/// <summary>
		/// ausgewählte timezone
		/// </summary>
		[Selection("AvailableTimeZones", "DisplayName")]
		[DisplayName("lblSelectedTimezone")]
		[Description("lblSelectedTimezone")]
		[Group("TimeZone")]
		[Order(10)]
		public TimeZoneInfo SelectedTimezone
		{
			get { return this._selectedTimezone; }
			set
			{
				this._selectedTimezone = value;
				this.RaisePropertyChanged(nameof(SelectedTimezone));
				// UseDST is raised too, because its effective value depends on the selected zone.
				this.RaisePropertyChanged(nameof(UseDST));
			}
		}
		private TimeZoneInfo _selectedTimezone = TimeZoneInfo.Local;

		/// <summary>
		/// Reads the selected zone directly, so that zone must not be null.
		/// </summary>
		public bool SupportsDaylightSavingTime => this._selectedTimezone.SupportsDaylightSavingTime;

		/// <summary>
		/// use daylight saving time
		/// </summary>
		[DisplayName("lblDaylightSavingTime")]
		[Description("lblDaylightSavingTime")]
		[Active("!SupportsDaylightSavingTime")]
		[Group("TimeZone")]
		[Order(20)]
		public bool UseDST
		{
			// The stored flag is kept but masked: with _useDST true and a zone without DST this
			// returns false, and switching back to a DST zone returns true again.
			get { return this._useDST && this.SupportsDaylightSavingTime; }
			set
			{
				this._useDST = value;
				this.RaisePropertyChanged(nameof(UseDST));
			}
		}
		private bool _useDST = true;

		#endregion

		#region Load/Save
		/// <summary>
		/// Laden der Daten aus der config
		/// </summary>
		/// <param name="config"></param>
		public void ReadFromConfig(AbstractServiceConfig config)
		{
			var path = "Config.Timezone";
			// A missing id falls back to the local zone's id.
			var timezoneid = config.ConfigBson.GetElementValueOrFallback(path + ".Id", TimeZoneInfo.Local.Id);
			// An id not found among the available zones also falls back to the local zone.
			this.SelectedTimezone = this.AvailableTimeZones.FirstOrDefault(x => x.Id == timezoneid) ?? TimeZoneInfo.Local;
			// Without a stored flag, DST defaults to whether the chosen zone supports it.
			this.UseDST = config.ConfigBson.GetElementValueOrFallback(path + ".UseDST", this.SelectedTimezone.SupportsDaylightSavingTime);
			// Makes the loaded values the baseline for change detection.
			this._changeDetector.SetOriginals();
		}

		/// <summary>
		/// Speichern der Daten in die Config
		/// </summary>
		/// <param name="config"></param>
		public void WriteToConfig(AbstractServiceConfig config)
		{
			var path = "Config.Timezone";
			config.ConfigBson.SetElement(path + ".Id", this.SelectedTimezone.Id);
			// Writes the effective flag, which is false for any zone without DST.
			config.ConfigBson.SetElement(path + ".UseDST", this.UseDST && this.SelectedTimezone.SupportsDaylightSavingTime);
			// The table is built under ".Table" from the same zone and flag, so it matches the
			// stored Id and UseDST.
			TimeZoneHelper.GetTimeZoneTable(config.ConfigBson, path + ".Table", this.SelectedTimezone, this.UseDST);
		}
		#endregion

		#region Änderungen

		private void InitChangeDetector()
		{
			this._changeDetector = new ChangeDetector<SnapshotTimezonesettings>(this);
			// The detector reports through the private setter, so each change to HasChanges raises
			// PropertyChanged.
			this._changeDetector.SetHasChanges = x => this.HasChanges = x;
			this._changeDetector.Add(x => x.UseDST);
			this._changeDetector.Add(x => x.SelectedTimezone);
			this._changeDetector.SetOriginals();
		}

		/// <summary>
		/// Liefert oder setzt ob sich Daten geändert haben.
		/// </summary>
		public bool HasChanges
		{
			get { return this._hasChanges; }
			private set
			{
				this._hasChanges = value;
				this.RaisePropertyChanged(nameof(HasChanges));
			}
		}
		#endregion
	}
}
