/*
 * A selected device presented as a folder of file nodes, with one selected node and a goto
 * command.
 */
using CommonDeviceInterface.Device;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace SyvaTec.Services.SDCardService;

public interface IFolder : ISelectedDevice {
    ObservableCollection<FileNode> FileNodes { get; }
    ICommand GotoCmd { get; }
    FileNode SelectedFileNode { get; set; }
}
