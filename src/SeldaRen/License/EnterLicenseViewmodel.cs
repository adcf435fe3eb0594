/*
 * Checks a license key typed for a selected device and exposes the accepted part as the dialog
 * result. Setting either SelectedComcard or LicenseKey reruns CheckLicense. It splits the key into
 * a 40-digit part and a 4-digit checksum, then recomputes the checksum over the device's license
 * prefix, its key display name and the 40-digit part. A match stores the 40-digit part in Result;
 * anything else stores null, and every Result assignment raises OnResultReadyChanged.
 */
using PelraVia.GeneratedCode;
using CommonCalculationInterface;
using CommonDAVFramework.ViewModel;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterfaces.UiMessages;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using WendyBaseInterface;
using WendyBaseInterface.Config;

namespace SeldaRen.License
{
    public class EnterLicenseViewmodel : BindableBase, IMsgResultInterface
    {
        /// <summary>
        /// Resolved from the service locator on first use and then shared by all instances.
        /// </summary>
        static ICrcManager crcMgr;
        protected static ICrcManager CrcMgr
        {
            get
            {
                if (null == crcMgr)
                {
                    crcMgr = ServiceLocator.Current.GetInstance<ICrcManager>();
                }
                return crcMgr;
            }
        }

        IEnumerable<ILicenseApplicableDevice> _availableComcards;
        public IEnumerable<ILicenseApplicableDevice> AvailableComcards
        {
            get { return _availableComcards; }
            set
            {
                _availableComcards = value;
                RaisePropertyChanged(nameof(AvailableComcards));
            }
        }

        ILicenseApplicableDevice _selectedComcard;
        public ILicenseApplicableDevice SelectedComcard
        {
            get { return _selectedComcard; }
            set
            {
                _selectedComcard = value;
                RaisePropertyChanged(nameof(SelectedComcard));
                CheckLicense();
            }
        }

        string _licenseKey;
        public string LicenseKey
        {
            get { return _licenseKey; }
            set
            {
                _licenseKey = value;
                RaisePropertyChanged(nameof(LicenseKey));
                CheckLicense();
            }
        }

        void CheckLicense()
        {
            // Only uppercase hex matches, and the key must be exactly 44 characters: 40 digits
            // followed by 4, such as "…" + "1A2B". Lowercase letters or any other length fail.
            Regex licensePattern = new Regex("^(?<sha>[A-F0-9]{40})(?<crc>[A-F0-9]{4})$");

            // A null key is matched as an empty string, which fails, so Result becomes null.
            var matches = licensePattern.Match(LicenseKey ?? "");
            if (matches.Success)
            {
                // With no device selected, the serial number is empty, and the null prefix adds
                // nothing to the concatenated string.
                string serialNumber = SelectedComcard?.Key?.DisplayName ?? "";
                var shaString = matches.Groups["sha"].Value;
                var crcString = matches.Groups["crc"].Value;
                // X4 gives four uppercase hex digits with leading zeros, for example 0x00AF
                // becomes "00AF", so it can be compared to the matched text as a plain string.
                var checkCrc = CrcMgr.CalcCRC(Encoding.ASCII.GetBytes(SelectedComcard?.LicensePrefix + serialNumber + shaString)).ToString("X4");
                if (crcString == checkCrc)
                {
                    Result = shaString;
                    return;
                }
            }

            Result = null;
        }

        #region IMsgResultInterface

        public Action<ResultEnum> CloseCallback { get; set; }

        object result;

        public object Result
        {
            get { return result; }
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

        bool resultReady;
        public bool ResultReady
        {
            get { return resultReady; }
            // The event is raised on every assignment, even when the value is unchanged.
            set
            {
                resultReady = value;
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
        #endregion//IMsgResultInterface

        public EnterLicenseViewmodel()
        {

        }
    }
}
