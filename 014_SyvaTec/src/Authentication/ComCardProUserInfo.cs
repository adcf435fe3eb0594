using DravaRia.AtgCommunication;
using CommonDeviceInterface.Device;
using DeviceUtilityConfigureModule.Converter;
using Prism.Mvvm;

namespace SyvaTec.Authentication
{
    public class ComCardProUserInfo : BindableBase, IUserInfo
	{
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
		/// With LastName "Doe" and FirstName "Jane" this gives "Doe, Jane".
		/// </summary>
		public string DisplayName => LastName + ", " + FirstName;

		public byte UserRole { get; }

		public string DisplayNameAndRole => string.Format("{0} ({1})", DisplayName, _userRoleDisplayNameConverter.Convert(UserRole, null, null, null));

		public ulong RightBitmask
		{
			get => _rightBitmask;
			private set => SetProperty(ref _rightBitmask, value);
		}

		/// <summary>
		/// Each right is one bit of the device mask; for a mask of 0x1008, bit 3 gives ManageUsers
		/// and bit 12 gives ChangeOwnPassword.
		/// </summary>
		public bool HasRightTo(UserRights rightToCheck)
		{
			switch (rightToCheck)
			{
				case UserRights.ManageStatistics:
					return (_rightBitmask & (1UL << 0)) != 0;
				case UserRights.ManageServiceCalls:
					return (_rightBitmask & (1UL << 1)) != 0;
				case UserRights.ModifyCassetteAccessRights:
					return (_rightBitmask & (1UL << 2)) != 0;
				case UserRights.ManageUsers:
					return (_rightBitmask & (1UL << 3)) != 0;
				case UserRights.ManageUpdates:
					return (_rightBitmask & (1UL << 4)) != 0;
				case UserRights.ManageConfigurations:
					return (_rightBitmask & (1UL << 5)) != 0;
				case UserRights.ManageAccessSpecificEvents:
					return (_rightBitmask & (1UL << 6)) != 0;
				case UserRights.ModifyJamTimeout:
					return (_rightBitmask & (1UL << 7)) != 0;
				case UserRights.Diagnostics:
					return (_rightBitmask & (1UL << 8)) != 0;
				case UserRights.UseRobot:
					return (_rightBitmask & (1UL << 9)) != 0;
				case UserRights.UseCardTimeTest:
					return (_rightBitmask & (1UL << 10)) != 0;
				case UserRights.Remote:
					return (_rightBitmask & (1UL << 11)) != 0;
				case UserRights.ChangeOwnPassword:
					return (_rightBitmask & (1UL << 12)) != 0;
				// Bit 13 is not mapped to any right here.
				case UserRights.SimplifiedWorkflowRecipes:
					return (_rightBitmask & (1UL << 14)) != 0;
				// Rights that are not listed are always denied.
				default:
					return false;
			}
		}

		/// <summary>
		/// Goes through SetProperty, so bindings to RightBitmask update.
		/// </summary>
		public void UpdateRights(ulong rightBitmask)
		{
			RightBitmask = rightBitmask;
		}
	}
}
