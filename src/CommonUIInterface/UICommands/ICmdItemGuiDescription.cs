/*
 * Describes a command for the GUI: its name, id, display text, icon and ribbon rank. It writes
 * metadata into a BsonDocument under a prefix path.
 */
using BsonParser;
using System.ComponentModel;
using System.Windows.Media;


namespace CommonUIInterface.UICommands
{
    public interface ICmdItemGuiDescription : INotifyPropertyChanged
    {
        string CmdName { get; }
        CmdRibbonOrder RibbonOrder { get; }
        ushort CmdId { get; }
        string DisplayName { get; }
        ImageSource Icon { get; }
        void WriteToMetaData(BsonDocument doc, string prefixPath);

    }
}
