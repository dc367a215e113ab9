/*
 * Validates and submits a device registration. RegisterCommand checks the bound registration code,
 * device nickname and phone number, parses the digits into mDevicePhoneNumber, and then calls
 * _RegisterDevice. _RegisterDevice sends them to the device registrar and navigates to the
 * subclass's success request. The constructor starts an asynchronous phone permission check that
 * may prefill the phone number. An error message passed to the constructor is shown in a dialog
 * once the page is ready for interaction. Subclasses supply the page images and the navigation
 * request.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Interfaces.CrashTracker;
using IxreVio.MobileCore.Interfaces.DeviceInformation;
using IxreVio.MobileCore.Interfaces.Permission;
using IxreVio.MobileCore.Interfaces.Settings;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Registration.Contracts;
using GalaSoft.MvvmLight.Command;

namespace IxreVio.MobileCore.ViewModels
{
	public abstract class BaseRegistrationPageViewModel : BasePageViewModel
	{
		private readonly LazyDependency<ICrashTracker> mCrashTracker = new LazyDependency<ICrashTracker>();
		private readonly LazyDependency<IDeviceInfo> mDeviceInfo = new LazyDependency<IDeviceInfo>();
		private readonly LazyDependency<IDeviceRegistrar> mDeviceRegistrar = new LazyDependency<IDeviceRegistrar>();
		private readonly LazyDependency<ILocalSettings> mLocalSettings = new LazyDependency<ILocalSettings>();
		private readonly LazyDependency<IPermissionCoordinator> mPermissionCoordinator = new LazyDependency<IPermissionCoordinator>();

		private string mDeviceNickname;
		private bool mIsKeyboardVisible;
		private string mPhoneNumber;
		private TimsRelayCommand mRegisterCommand;
		private string mRegistrationCode;
		/// <summary>
		/// Written as the out argument of long.TryParse inside RegisterCommand and read by
		/// _RegisterDevice; it holds the digits only, e.g. "(123) 555-1234" becomes 1235551234.
		/// </summary>
		private long mDevicePhoneNumber;

		private string mErrorMessage;

		private const string REGISTER_COMMAND_NAME = "RegisterCommand";

		private const string STAGING_INDICATOR = "-STAGING";

		protected BaseRegistrationPageViewModel(string errorMessage)
		{
			mErrorMessage = errorMessage;

			// Runs as async void, so the constructor returns before the permission request
			// finishes and PhoneNumber may be filled in later.
			_SetPhoneNumberAndPhoneName();
		}

		public abstract string ImageFilename { get; }

		public abstract string ImageFilenameSmall { get; }

		public string DeviceNickname
		{
			get => mDeviceNickname;

			set
			{
				Set(() => DeviceNickname, ref mDeviceNickname, value);

				RegisterCommand.RaiseCanExecuteChanged();
			}
		}

		public virtual bool IsKeyboardVisible
		{
			get => mIsKeyboardVisible;

			set => Set(ref mIsKeyboardVisible, value);
		}

		public string PhoneNumber
		{
			get => mPhoneNumber;

			set
			{
				Set(() => PhoneNumber, ref mPhoneNumber, value);

				RegisterCommand.RaiseCanExecuteChanged();
			}
		}

		public RelayCommand RegisterCommand => mRegisterCommand ?? (mRegisterCommand = new TimsRelayCommand(async () =>
				{
					if (ActionLockCoordinator.CanActionExecute(BuildActionUri(REGISTER_COMMAND_NAME), true))
					{
						var hasAllRequiredFields = !string.IsNullOrEmpty(RegistrationCode) && !string.IsNullOrEmpty(DeviceNickname);

						// Only digits count: "(123) 555-1234" leaves 10 digits and passes, while 9
						// digits fail before TryParse runs; longer numbers pass as long as they
						// parse into a long.
						var isPhoneNumberInvalid = PhoneNumber.RemoveNonDigits().Length < 10 || !long.TryParse(PhoneNumber.RemoveNonDigits(), out mDevicePhoneNumber);

						if (hasAllRequiredFields && !isPhoneNumberInvalid)
						{
							await _RegisterDevice().ConfigureAwait(false);
						}
						else
						{
							// Missing required fields take priority in the title; "Invalid Phone
							// Number" appears only when both text fields are filled but the number
							// fails.
							var title = ((!hasAllRequiredFields && isPhoneNumberInvalid) || !hasAllRequiredFields) ? "Required Fields" : "Invalid Phone Number";

							var message = (!hasAllRequiredFields && isPhoneNumberInvalid) ? "The registration code, device nickname, and phone number are required fields.\n\nPhone number must be 10 digits.\nEx. (123) 555-1234" : !hasAllRequiredFields ? "The registration code and device nickname are required fields." : "Phone number must be 10 digits.\nEx. (123) 555-1234";

							DialogManager.Show(new DialogMessage
							{
								Title = title,
								Message = message,
								ButtonAcceptText = "OK",
								AcceptAction = () =>
								{
									// On the validation path the action lock is released only
									// after the user accepts the dialog, which keeps repeated taps
									// out while it is open.
									ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(REGISTER_COMMAND_NAME));
								}
							});
						}
					}
				}));

		public string RegistrationCode
		{
			get => mRegistrationCode;

			set
			{
				Set(() => RegistrationCode, ref mRegistrationCode, value);

				RegisterCommand.RaiseCanExecuteChanged();
			}
		}

		public override void OnUserInterfaceReadyForInteraction()
		{
			if (!string.IsNullOrEmpty(mErrorMessage))
			{
				DialogManager.Show(new DialogMessage
				{
					Title = "App Reset",
					Message = mErrorMessage,
					ButtonAcceptText = "OK"
				});
			}
		}

		protected ICrashTracker CrashTracker => mCrashTracker.Value;

		protected IDeviceInfo DeviceInfo => mDeviceInfo.Value;

		protected IDeviceRegistrar DeviceRegistrar => mDeviceRegistrar.Value;

		protected ILocalSettings LocalSettings => mLocalSettings.Value;

		protected IPermissionCoordinator PermissionCoordinator => mPermissionCoordinator.Value;

		protected abstract NavigationRequest GetSuccesfullNavigationRequest();

		private async Task _RegisterDevice()
		{
			UserDialogs.ShowLoading("Registering device...");

			// Check Staging Registration
			// Do this before removing empty spaces as the '-' could be included
			if (RegistrationCode.Contains(STAGING_INDICATOR))
			{
				// Writing back through the property strips the suffix for the rest of this method,
				// e.g. "ABC-STAGING" becomes "ABC" for both the registrar call and the
				// crash-tracker session.
				RegistrationCode = RegistrationCode.Replace(STAGING_INDICATOR, "");

				LocalSettings.IsStagingRegistration = true;
			}
			else
			{
				LocalSettings.IsStagingRegistration = false;
			}

			var registrationResult = await DeviceRegistrar.RegisterDevice(
				RegistrationCode.Trim(),
				DeviceNickname.Trim(),
				mDevicePhoneNumber)
				.ConfigureAwait(false);

			UserDialogs.HideLoading();

			if (registrationResult.Success)
			{
				CrashTracker.SetSessionInformation(string.Empty, RegistrationCode, DeviceNickname);

				ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(REGISTER_COMMAND_NAME));

				Navigate(GetSuccesfullNavigationRequest());

				// Cleared so a later OnUserInterfaceReadyForInteraction on this instance no longer
				// shows the App Reset dialog.
				mErrorMessage = string.Empty;
			}
			else
			{
				DialogManager.Show(new DialogMessage
				{
					Title = "Registration Failed",
					Message = registrationResult.Message,
					ButtonAcceptText = "OK"
				});

				// Each completed outcome releases the register lock: success does it before
				// navigating, failure after showing the message.
				ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(REGISTER_COMMAND_NAME));
			}
		}

		private async void _SetPhoneNumberAndPhoneName()
		{
			var canAccess = await PermissionCoordinator.CheckPermissionAndRequest(Permissions.Phone).ConfigureAwait(false);

			if (canAccess)
			{
				// Set to empty first so that, once access is granted, the value is non-null even
				// on platforms other than Android or when no number is available.
				PhoneNumber = string.Empty;

				if (DeviceInfo.Platform == DevicePlatform.Android)
				{
					var phoneNumber = DeviceInfo.PhoneNumber;

					if (!string.IsNullOrEmpty(phoneNumber))
					{
						phoneNumber = phoneNumber.RemoveNonDigits();

						// get rid of leading 1
						if (phoneNumber.Length == 11)
						{
							// Drops the first digit of any 11-digit result, e.g. "+1 123 555 1234"
							// gives "11235551234" and then "1235551234", which matches the
							// 10-digit check in RegisterCommand.
							phoneNumber = phoneNumber.Substring(1);
						}

						PhoneNumber = phoneNumber;
					}
				}
			}
		}
	}
}
