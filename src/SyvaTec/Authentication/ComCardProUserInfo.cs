/*
 * Holds the identity and rights of a ComCardPro user. Names and role are fixed at construction.
 * Only the rights mask can change, through UpdateRights, and BindableBase's SetProperty raises
 * change notification for it. HasRightTo answers each known right by testing a single mask bit.
 */
using DravaRia.AtgCommunication;
using CommonDeviceInterface.Device;
using DeviceUtilityConfigureModule.Converter;
using Prism.Mvvm;

namespace SyvaTec.Authentication
{
    public class ComCardProUserInfo : BindableBase, IUserInfo
	{
		/// <summary>
		/// Shared by all instances, it turns the role byte into display text for
		/// DisplayNameAndRole, called with null parameter, target type and culture.
		/// </summary>
		private static readonly UserRoleDisplayNameConverter _userRoleDisplayNameConverter = new UserRoleDisplayNameConverter();

		private ulong _rightBitmask;
		
		public ComCardProUserInfo(string loginName, string firstName, string lastName, byte userRole, ulong rightBitmask)
		{
			LoginName = loginName;
			FirstName = firstName;
			LastName = lastName;
			UserRole = userRole;
			RightBitmask = rightBitmask;
		}

		public string LoginName { get; }

		public string FirstName { get; }

		public string LastName { get; }

		/// <summary>
		/// Puts the last name first, so lastName "Doe" and firstName "Jane" give "Doe, Jane".
		/// </summary>
		public string DisplayName => LastName + ", " + FirstName;

		public byte UserRole { get; }

		public string DisplayNameAndRole => string.Format("{0} ({1})", DisplayName, _userRoleDisplayNameConverter.Convert(UserRole, null, null, null));

		public ulong RightBitmask
		{
			get => _rightBitmask;
			// Prism's SetProperty raises PropertyChanged only when the value differs, so setting
			// the same mask again notifies nobody.
			private set => SetProperty(ref _rightBitmask, value);
		}

		/// <summary>
		/// Each right is one bit of the device mask, the bit of the right's value; for a mask of
		/// 0x1080, bit 7 gives ManageLicense and bit 12 gives ChangeOwnPassword.
		/// </summary>
		public bool HasRightTo(UserRights rightToCheck)
		{
			switch (rightToCheck)
			{
				case UserRights.AdminWrite:
					return (_rightBitmask & (1UL << 0)) != 0;
				case UserRights.AdminWrite_KeySwitch:
					return (_rightBitmask & (1UL << 1)) != 0;
				case UserRights.AdminRead:
					return (_rightBitmask & (1UL << 2)) != 0;
				case UserRights.FirmwareUpdates_KeySwitch:
					return (_rightBitmask & (1UL << 3)) != 0;
				case UserRights.ReadCards:
					return (_rightBitmask & (1UL << 4)) != 0;
				case UserRights.WriteCards:
					return (_rightBitmask & (1UL << 5)) != 0;
				case UserRights.WriteCards_KeySwitch:
					return (_rightBitmask & (1UL << 6)) != 0;
				case UserRights.ManageLicense:
					return (_rightBitmask & (1UL << 7)) != 0;
				case UserRights.AdHocCollection:
					return (_rightBitmask & (1UL << 8)) != 0;
				case UserRights.DeleteCollectionData:
					return (_rightBitmask & (1UL << 9)) != 0;
				case UserRights.ReadCollectionData:
					return (_rightBitmask & (1UL << 10)) != 0;
				case UserRights.ReadEventLogs:
					return (_rightBitmask & (1UL << 11)) != 0;
				case UserRights.ChangeOwnPassword:
					return (_rightBitmask & (1UL << 12)) != 0;
				// Bits 13 and 14 are not mapped to any right here.
				// Rights that are not listed are always denied.
				default:
					return false;
			}
		}

		/// <summary>
		/// Replaces the rights after login without building a new user; the names and role stay as
		/// constructed.
		/// </summary>
		public void UpdateRights(ulong rightBitmask)
		{
			RightBitmask = rightBitmask;
		}
	}
}
