/*
 * Shows the snapshot tasks group and keeps a licence warning on it in step with the service behind
 * the profile. Setting Profile follows its EditorDeviceContext to find a SnapshotServiceImpl, and
 * setting Service follows that service's HasValidLicence. Each setter swaps weak event
 * subscriptions and then runs its handler once directly, so the state is right before any event
 * arrives.
 */
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows;
using log4net;
using CommonAdministrativeInterface.Reporting;
using CommonDeviceInterface.Profile;
using WendyBaseInterface.Config;
using WendyProfilModule.Groups;
using Prism.Mvvm;

namespace SeldaRen.Services.SnapshotService.Profile.Groups
{
	public class SnapshotOverviewViewModel : BindableBase, IProfilePart
	{
		private AbstractConfigProfile _profile;
		private SnapshotServiceImpl _service;
		private ProfileConfigGroupNotification _licenceNotAvailableNotification;
		private IEnumerable<ProfileConfigGroup> _configGroups;
		private ProfileConfigGroup _cfgGroup;

		/// <summary>
		/// Zugeordnetes SnapshotProfile
		/// </summary>
		public AbstractConfigProfile Profile
		{
			get => this._profile;
			set
			{
				if (this._profile is not null)
				{
					// The old profile is unsubscribed first; the handler is filtered to
					// EditorDeviceContext, so other property changes are ignored.
					PropertyChangedEventManager.RemoveHandler(this._profile, this._profile_PropertyChanged, nameof(this.Profile.EditorDeviceContext));
				}

				this._profile = value;

				if (this._profile is not null)
				{
					PropertyChangedEventManager.AddHandler(this._profile, this._profile_PropertyChanged, nameof(this.Profile.EditorDeviceContext));
					// Runs the handler directly so Service reflects the new profile's context at
					// once.
					this._profile_PropertyChanged(null, null);
				}
			}
		}

		private void _profile_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// A context that is not a SnapshotServiceImpl yields null, which detaches from the old
			// service and leaves the notification as it was.
			this.Service = this.Profile.EditorDeviceContext as SnapshotServiceImpl;
		}

		public SnapshotServiceImpl Service
		{
			get => this._service;
			set
			{
				if (this._service is not null)
				{

					PropertyChangedEventManager.RemoveHandler(this._service, this._service_PropertyChanged, nameof(SnapshotServiceImpl.HasValidLicence));
				}

				this._service = value;

				if (this._service is not null)
				{
					PropertyChangedEventManager.AddHandler(this._service, this._service_PropertyChanged, nameof(SnapshotServiceImpl.HasValidLicence));
					this._service_PropertyChanged(null, null);
				}
			}
		}

		private void _service_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (this.Service.HasValidLicence)
			{
				// The Contains checks keep the warning from being added twice or removed when it
				// is absent.
				if (this.CfgGroup.NotificationItems.Contains(this.LicenceNotAvailableNotification))
				{
					this.CfgGroup.NotificationItems.Remove(this.LicenceNotAvailableNotification);
				}
			}
			else
			{
				if (!this.CfgGroup.NotificationItems.Contains(this.LicenceNotAvailableNotification))
				{
					this.CfgGroup.NotificationItems.Add(this.LicenceNotAvailableNotification);
				}
			}
		}

		private ProfileConfigGroupNotification LicenceNotAvailableNotification
		{
			get
			{
				// Created once so that the same instance can later be found and removed.
				return this._licenceNotAvailableNotification ??= new ProfileConfigGroupNotification("SeldaRen", "msgLicenceNotAvailable");
			}
		}

		/// <summary>
		/// Liefert das SnapshotProfile
		/// </summary>
		public SnapshotServiceProfile SnapshotServiceProfile
		{
			get { return this.Profile as SnapshotServiceProfile; }
		}

		public IEnumerable<ProfileConfigGroup> ConfigGroups
		{
			get { return this._configGroups ??= this.CreateConfigGroups(); }
		}

		protected ProfileConfigGroup CfgGroup
		{
			// Lazy and shared, so ConfigGroups and the licence handler act on the same group
			// object; setting Profile can create it first.
			get => this._cfgGroup ??= new I18nProfileConfigGroup(
						"SeldaRen",
						"lblTasks",
						x => new SnapshotOverviewView
						{
							DataContext = x
						},
						this,
						new WendyGroupSummary(new List<SimpleSummaryProp>()) { Channel = ChannelEnum.NoChannel, Type = GroupType.Undefined, Column = OverviewColumn.Processing });
		}

		protected IEnumerable<ProfileConfigGroup> CreateConfigGroups()
		{
			var ret = new List<ProfileConfigGroup>();

			ret.Add(this.CfgGroup);

			return ret;
		}

		/// <summary>
		/// Lade zugeordnetes Snapshotprofil
		/// </summary>
		/// <param name="config"></param>
		public void ReadFromConfig(AbstractServiceConfig config)
		{

		}

		/// <summary>
		/// Schreibe zugeordnete Snapshotprofil
		/// </summary>
		/// <param name="config"></param>
		public void WriteToConfig(AbstractServiceConfig config)
		{

		}
	}
}
