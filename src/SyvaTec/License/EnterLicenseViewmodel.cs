/*
 * Backs a license-entry dialog: whenever the selected card or the typed key changes, CheckLicense
 * verifies the key's 4-digit checksum for that card and publishes the 40-character hash part as
 * Result, or null if the check fails. Result drives ResultReady, which raises OnResultReadyChanged
 * for the dialog host.
 */
using CommonCalculationInterface;
using CommonUIInterfaces.UiMessages;
using CommonDeviceInterfaces.Device;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using WendyBaseInterface;

namespace SyvaTec.License
{
    public class EnterLicenseViewmodel : BindableBase, IMsgResultInterface
    {
        /// <summary>
        /// Resolved from the service locator on first use and then shared by every instance, since
        /// the field is static.
        /// </summary>
        private static ICrcManager crcMgr;
        protected static ICrcManager CrcMgr
        {
            get
            {
                if (crcMgr == null)
                {
                    crcMgr = CommonServiceLocator.ServiceLocator.Current.GetInstance<ICrcManager>();
                }
                return crcMgr;
            }
        }

        private IEnumerable<ILicenseApplicableDevice> _availableComcards;

        public IEnumerable<ILicenseApplicableDevice> AvailableComcards
        {
            get => _availableComcards;
            set
            {
                _availableComcards = value;
                RaisePropertyChanged(nameof(AvailableComcards));
            }
        }

        private ILicenseApplicableDevice _selectedComcard;
        public ILicenseApplicableDevice SelectedComcard
        {
            get => _selectedComcard;
            set
            {
                _selectedComcard = value;
                RaisePropertyChanged(nameof(SelectedComcard));
                // Both setters re-check, so Result matches the latest card and key pair, whichever
                // of the two changed last.
                CheckLicense();
            }
        }

        private string _licenseKey;
        public string LicenseKey
        {
            get => _licenseKey;
            set
            {
                _licenseKey = value;
                RaisePropertyChanged(nameof(LicenseKey));
                CheckLicense();
            }
        }

        private void CheckLicense()
        {
            // Expects exactly 44 uppercase hex digits, 40 for the hash and then 4 for the
            // checksum, so lowercase or spaced input fails unless it was first normalized as
            // LicenseKeyConverter.ConvertBack does.
            var licenseRegex = new Regex("^(?<sha>[A-F0-9]{40})(?<crc>[A-F0-9]{4})$");
            var licenseMatch = licenseRegex.Match(LicenseKey ?? "");

            if(licenseMatch.Success && SelectedComcard != null)
            {
                // A card with no Key or no DisplayName adds an empty serial number to the checksum
                // input.
                var serialNumber = SelectedComcard?.Key?.DisplayName ?? "";
                var sha = licenseMatch.Groups["sha"].Value;
                var crc = licenseMatch.Groups["crc"].Value;

                // The checksum covers the ASCII bytes of prefix, serial and hash joined together,
                // formatted as uppercase hex of at least four digits (418 becomes "01A2") and
                // compared as a string.
                var calulateCrc = CrcMgr.CalcCRC(Encoding.ASCII.GetBytes(SelectedComcard.LicensePrefix + serialNumber + sha)).ToString("X4");

                if (crc == calulateCrc)
                {
                    Result = sha;
                    return;
                }
            }

            // A failed match, a missing card or a wrong checksum all clear Result.
            Result = null;
        }

        public Action<ResultEnum> CloseCallback { get; set; }

        private object result;
        public object Result
        {
            get
            {
                return result;
            }
            set
            {
                result = value;

                if (result != null)
                {
                    ResultReady = true;
                }
                else
                {
                    ResultReady = false;
                }
            }
        }
        private bool resultReady;
        public bool ResultReady
        {
            get { return resultReady; }
            set
            {
                resultReady = value;
                // The event fires on every assignment, even when the value is unchanged, and is
                // separate from RaisePropertyChanged.
                RaiseOnResultReadyChanged(value);
            }
        }
        private void RaiseOnResultReadyChanged(bool ResultReady)
        {
            OnResultReadyChanged?.Invoke(this, ResultReady);
        }
        public event EventHandler<bool> OnResultReadyChanged;

        public void OnCloseDialog(ResultEnum result)
        {

        }


    }
}
