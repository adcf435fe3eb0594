/*
 * A single SD card file in the folder tree: it stores its Size, has no icon or date, and shows a
 * plain label as its view.
 */
using System.IO;
using System.Windows.Controls;
using System.Windows.Media;

namespace SeldaRen.Services.SDCardService
{
    public class SDFile : FileNode
    {
        private uint _size;
        public SDFile(SDCardServiceImpl sdCard) : base(sdCard)
        {
        }

        public override Brush IconBrush => null;

        public uint Size
        {
            get { return _size; }
            set { _size = value; }
        }

        /// <summary>
        /// Leading backslashes are trimmed so Path.Combine does not treat Path as rooted and drop
        /// the key. For example, key "K" with "\snap\a" gives "K\snap\a".
        /// </summary>
        public string StorageKey =>  System.IO.Path.Combine(SdCard.Key.ToString(), Path.TrimStart('\\'));

        public override bool HasDateTime => false;

        protected override System.Windows.FrameworkElement CreateView() => new Label { DataContext = this, Content = "File" };

    }
}
