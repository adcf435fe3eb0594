using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.DeviceFunctions;
using CommonUIInterface.UiTaskHandler;
using CommonUIInterfaces.UiMessages;

using log4net;
using Prism.Commands;
using Prism.Mvvm;


namespace SeldaRen.Services.SDCardService {
    /// <summary>
    /// C# class holding the current path of the sd card in and provides an command to request the subfiles of the selected folder.
    /// </summary>
    public interface IFolder : ISelectedDevice {
        ObservableCollection<FileNode> FileNodes { get; }

        ICommand GotoCmd { get; }

        FileNode SelectedFileNode { get; set; }
    }

   
}
