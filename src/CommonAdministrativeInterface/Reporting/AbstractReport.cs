/*
 * Base class for reports that take a typed data source from an IReportable and pass it to a
 * subclass for display. ShowReport sets a wait cursor, copies the current culture to the UI
 * culture and to the defaults for new threads, pulls the data with GetReportData<T>, then calls
 * InnerShowReport. The wait cursor is cleared only when the window stored in ReportWindow raises
 * Loaded, so a subclass that never assigns ReportWindow leaves it in place. GetCustomImages builds
 * the left and right header images from the stored reporting settings.
 */
using CommonUIInterfaces.I18n;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Cursor = System.Windows.Input.Cursor;
using Mouse = System.Windows.Input.Mouse;

namespace CommonAdministrativeInterface.Reporting
{
    /// <summary>
    /// Simple base implementation of the report.
    /// </summary>
    /// <typeparam name="T">concrete IReportSource</typeparam>
    public abstract class AbstractReport<T> : Prism.Mvvm.BindableBase, IReport
        where T : IReportSource
    {
        protected Settings.ISettingsManager _settingsManager;

        private Window _reportWindow;

        public abstract System.Windows.Media.ImageSource Icon { get; }

        /// <summary>
        /// actual report implementation, will be called after ReportSource from IReportable has been extracted
        /// </summary>
        /// <param name="reportSource"></param>
        public abstract void InnerShowReport(T reportSource);

        protected Window ReportWindow
        {
            get { return _reportWindow; }
            set
            {
                // Detach from the previous window first, so that loading it later cannot clear the
                // cursor and the old window does not keep a handler from this report.
                if (_reportWindow != null)
                {
                    _reportWindow.Loaded -= ReportWindow_Loaded;
                }

                _reportWindow = value;

                if (_reportWindow != null)
                {
                    _reportWindow.Loaded += ReportWindow_Loaded;
                }

                RaisePropertyChanged(nameof(ReportWindow));
            }
        }

        /// <summary>
        /// Static because it only resets the process-wide override cursor that ShowReport set to
        /// Wait.
        /// </summary>
        private static void ReportWindow_Loaded(object sender, RoutedEventArgs e)
        {
            Mouse.OverrideCursor = null;
        }

        protected AbstractReport()
        {
            _settingsManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<Settings.ISettingsManager>();
        }

        protected I18NResourceDictionary i18nString = new I18NResourceDictionary() { ModuleId = "SharedDictionaries_Gobal" };

        /// <summary>
        /// Is supported = reporttype known and report data available.
        /// </summary>
        /// <param name="reportable"></param>
        /// <returns></returns>
        public bool IsSupportedReport(IReportable reportable)
        {
            // The null check comes first, so a null reportable returns false instead of throwing;
            // the type test itself is left to the reportable.
            return reportable != null && reportable.IsSupportedReportType<T>();
        }

        public void ShowReport(IReportable reportable)
        {
            // nothing to do if reportable null
            if (reportable == null)
            {
                return;
            }

            // set the override cursor during report generation, because the process may take some time
            Mouse.OverrideCursor = Cursors.Wait;
            
            // Setting culture info for report window 
            CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
            // The UI culture follows the formatting culture, and the two default properties apply
            // to threads created afterwards that have not set their own culture, so the report
            // formats and translates like the calling thread.
            Thread.CurrentThread.CurrentUICulture = currentCulture;
            CultureInfo.DefaultThreadCurrentCulture = currentCulture;
            CultureInfo.DefaultThreadCurrentUICulture = currentCulture;

            // get the report data
            T reportSource = reportable.GetReportData<T>();

            // InnerShowReport receives whatever GetReportData returns; for a reportable that does
            // not support T, as in CaliVeriReportSource, this is default(T).
            InnerShowReport(reportSource);
        }

        public virtual string ReportVersion => "1.1";

        protected List<CustomImageSource> GetCustomImages()
        {
            var reportingSettings = _settingsManager.GetSettings<ReportingSettings>("ReportingSettingsKey");

            var customImage = new CustomImageSource();
            try
            {
                // Only a non-default path is checked for existence: non-default and missing gives
                // null, while a default path is always loaded. An invalid URI or a failed image
                // load throws, and the catch turns that into null as well.
                customImage.CustomBitmapImage = (!reportingSettings.PathLeft.IsDefault && !File.Exists(reportingSettings.PathLeft.Path)) ? null : new BitmapImage(new Uri(reportingSettings.PathLeft.Path));
            }
            catch (Exception)
            {
                customImage.CustomBitmapImage = null;
            }

            // The default flag is copied even when the image is null, so consumers can tell a
            // missing custom image from the built-in one.
            customImage.IsDefaultImage = reportingSettings.PathLeft.IsDefault;

            try
            {
                customImage.CustomBitmapImage_2 = (!reportingSettings.PathRight.IsDefault && !File.Exists(reportingSettings.PathRight.Path)) ? null : new BitmapImage(new Uri(reportingSettings.PathRight.Path));
            }
            catch (Exception)
            {
                customImage.CustomBitmapImage_2 = null;
            }


            customImage.IsDefaultImage2 = reportingSettings.PathRight.IsDefault;

            // Both images go into one object, so the list always has exactly one entry.
            return new List<CustomImageSource>() { customImage };
        }
    }
}
