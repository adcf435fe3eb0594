/*
 * Supplies one report image entry holding two bitmaps, each loaded through a WPF pack URI from an
 * image resource compiled into the ReportingModule assembly.
 */
using CommonAdministrativeInterface.Reporting;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace ReportingModule
{
    public class CustomImageStub : BindableBase
    {
        /// <summary>
        /// Every call builds a new list and new BitmapImage objects; nothing is cached between
        /// calls.
        /// </summary>
        public IEnumerable<CustomImageSource> GetCustomImage() => new List<CustomImageSource>()
        {
            new CustomImageSource() 
            { 
                CustomBitmapImage = new BitmapImage(new Uri("pack://application:,,,/ReportingModule;component/Resources/velledex-logo.png")),
                CustomBitmapImage_2 = new BitmapImage(new Uri("pack://application:,,,/ReportingModule;component/Resources/welvaza_rgb.JPG"))
            }
        };
    }
}
