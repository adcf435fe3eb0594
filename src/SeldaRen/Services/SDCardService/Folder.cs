/*
 * A folder node in the SD card tree that holds its child nodes and asks the card's state machine
 * for its file list each time it becomes the active view or is expanded. Both requests pass a
 * callback that hands the reply to IFolderExtension.Update for this folder. It tracks the selected
 * child, offers a command to show a child's view and offers a command to delete the folder. The
 * delete command is enabled only when the signed-in user has the matching right. WrongSdCardType
 * lives on the SdCard service, so every node using that service sees the same value.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Serialization;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.DeviceFunctions;
using CommonUIInterface.Navigation;
using CommonUIInterfaces.Regions;
using Prism.Commands;
using SeldaRen.SdCardEvents;

namespace SeldaRen.Services.SDCardService
{
    public class Folder : FileNode, IDeleteItem, IFolder
    {
        public ObservableCollection<FileNode> FileNodes { get; } = new ObservableCollection<FileNode>();

        public Folder(SDCardServiceImpl sdCard) : base(sdCard)
        {
        }

        public override Brush IconBrush => Grd["brush_folder"] as Brush;

        public bool WrongSdCardType
        {
            // The value is read and written through the shared service; only the folder that sets
            // it raises the change notification.
            get => SdCard.WrongSdCardType;
            set
            {
                SdCard.WrongSdCardType = value;
                RaisePropertyChanged("WrongSdCardType");
            }
        }

        protected override FrameworkElement CreateView()
        {
            return new FolderView() { DataContext = this };
        }

        public override void GetsActiveView(bool active)
        {
            if (active)
            {
                // The callback ignores any context that is not a Folder, so only a folder reply
                // reaches Update.
                SdCard.OnStateMachineEvent(new RequestFileListEvt(Path,
                    (c, p, f) =>
                    {
                        if (!(c is Folder folder)) return;
                        IFolderExtension.Update(folder, SdCard, p, f);

                    }, this));
            }
        }

        /// <summary>
        /// Expansion state is kept out of XML serialization. Each expand, but no collapse, sends a
        /// fresh list request, the same one GetsActiveView sends.
        /// </summary>
        [XmlIgnore]
        public override bool IsExpanded
        {
            get => base.IsExpanded;
            set
            {
                base.IsExpanded = value;
                if (value)
                {
                    SdCard.OnStateMachineEvent(new RequestFileListEvt(Path,
                        (c, p, f) =>
                        {
                            if (!(c is Folder folder)) return;
                            IFolderExtension.Update(folder, SdCard, p, f);

                        }, this));
                }
            }
        }

        /// <summary>
        /// SelectedObject has no storage of its own, so the SelectedFileNode setter raises both
        /// notifications to keep bindings on either property in step.
        /// </summary>
        public object SelectedObject => SelectedFileNode;

        private FileNode _selectedFileNode;
        public FileNode SelectedFileNode
        {
            get => _selectedFileNode;
            set
            {
                _selectedFileNode = value;
                RaisePropertyChanged("SelectedFileNode");
                RaisePropertyChanged("SelectedObject");
            }
        }

        private DelegateCommand<FileNode> _gotoCmd;
        public ICommand GotoCmd
        {
            get
            {
                // The command is created on first read and cached, so bindings always get the same
                // instance.
                if (_gotoCmd == null)
                {
                    _gotoCmd = new DelegateCommand<FileNode>(Goto);
                }
                return _gotoCmd;
            }
        }

        private void Goto(FileNode fn)
        {
            try
            {
                // Any exception, including one from a null argument, is swallowed, and the current
                // view stays in place.
                SdCard.MainRegion.ShowView(fn.View);
            }
            catch (Exception)
            {
                //ignore
            }
        }

        private DelegateCommand _deleteItemCmd;
        public ICommand DeleteItemCmd
        {
            get
            {
                if (_deleteItemCmd == null)
                {
                    _deleteItemCmd = new DelegateCommand(DeleteSdCardFolder, CanDeleteSdCardFolder);
                }
                return _deleteItemCmd;
            }
        }

        public override bool HasDateTime => false;

        private void DeleteSdCardFolder()
        {
            try
            {
                SdCard.DeleteFileNode(this);
            }
            catch (Exception)
            {
                //ignore
            }
        }

        /// <summary>
        /// Returns false when SdCard.System is null, as well as when the right is missing.
        /// </summary>
        private bool CanDeleteSdCardFolder() => SdCard.System?.HasUserRight(UserRights.DeleteCollectionData) ?? false;
    }
}
