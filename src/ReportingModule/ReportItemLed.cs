/*
 * Adds LED image bytes to a ReportItem. The copy constructor takes over the source item's display
 * fields and, when a LED color is set, loads the matching PNG resource into Led.
 */
using CommonAdministrativeInterface.Reporting;
using System;
using System.IO;
using System.Windows;
using System.Windows.Media.Animation;

namespace ReportingModule
{
    public class ReportItemLed : ReportItem
    {
        public Byte[] Led { get; set; }
        public ReportItemLed() { }
        public ReportItemLed(ReportItem ri)
        {
            base.Description = ri.Description;
            base.Group = ri.Group;
            base.StringValue = ri.StringValue;
            base.NumericValue = ri.NumericValue;
            base.Unit = ri.Unit;
            base.EnumValue = ri.EnumValue;
            base.LedColor = ri.LedColor;
            
            if (base.LedColor != null)
            {
                // Color X maps to Resources/Led X.png in this assembly; with no color, Led stays
                // null.
                BinaryReader br = new BinaryReader(
                    Application.GetResourceStream(new Uri(@"/ReportingModule;component/Resources/Led " + base.LedColor + ".png",
                    UriKind.RelativeOrAbsolute)).Stream);
                byte[] bImage = new byte[0];
                byte[] read = new byte[1024];
                int count;
                int pos = 0;
                // Reads 1024-byte chunks and grows bImage by each count, so its final length
                // equals the resource size.
                while ((count = br.Read(read, 0, read.Length)) > 0)
                {
                    pos = bImage.Length;
                    Array.Resize(ref bImage, pos + count);
                    Array.Copy(read, 0, bImage, pos, count);
                }
                Led = bImage;
            }

        }
    }

}
