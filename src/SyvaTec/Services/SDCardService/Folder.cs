/*
 * Represents a directory on the card and keeps its child nodes in an observable collection. When
 * its view becomes active or it is expanded, it sends a file-list request to the card service's
 * state machine. The request's callback passes the reply back to this folder's Update. Selection,
 * navigation to a child's view and deletion are exposed for binding, and deletion requires a user
 * right. CleanUp handles the children first and then removes this folder's own view from history.
 */
using CommonDeviceInterface.Device;
using CommonUIInterfaces.Regions;
using log4net;
using Newtonsoft.Json;
using Prism.Commands;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Serialization;
using SyvaTec.SdCardEvents;
using SyvaTec.Services.TelterenDevice.SDCardService.XmlSerializer;
using CommonDeviceInterface.DeviceFunctions;

namespace SyvaTec.Services.SDCardService
{
    public class Folder : FileNode, IFolder, IDeleteItem, CommonDeviceInterfaces.Device.IDeviceFunctions, ISelectedDevice
    {             
        public ObservableCollection<FileNode> FileNodes { get; } = new ObservableCollection<FileNode>();

        public Folder(SDCardServiceImpl sdCard) : base(sdCard)
        {
        }

        public override Brush IconBrush => Grd["brush_folder"] as Brush;

        /// <summary>
        /// The flag lives on the shared card service, so all folders read the same value, but only
        /// this folder raises the change notification.
        /// </summary>
        public bool WrongSdCardType
        {
            get => SdCard.WrongSdCardType;
            set { SdCard.WrongSdCardType = value; RaisePropertyChanged(nameof(WrongSdCardType)); }
        }

        protected override FrameworkElement CreateView()
        {
            var view = new FolderView
            {
                DataContext = this
            };

            return view;
        }

        public override void GetsActiveView(bool active)
        {
            if (active)
            {
                // The callback receives the context passed as the last argument (this folder); the
                // pattern check ignores replies whose context is not a Folder before forwarding
                // the other two arguments to Update.
                SdCard.OnStateMachineEvent(new RequestFileListEvt(Path, (c, p, f) =>
                {
                    if (!(c is Folder folder)) return;

                    folder.Update(SdCard, p, f);
                }, this));
            }
        }

        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        [XmlIgnore]
        public override bool IsExpanded
        {
            get => base.IsExpanded;
            set
            {
                base.IsExpanded = value;
                // Only expanding sends a request; collapsing just stores the flag, so the list is
                // requested again each time the folder is opened.
                if (value)
                {
                    SdCard.OnStateMachineEvent(new RequestFileListEvt(Path, (c, p, f) =>
                    {
                        if (!(c is Folder folder)) return;

                        folder.Update(SdCard, p, f);
                    }, this));
                }
            }
        }

        public object SelectedObject => SelectedFileNode;

        private FileNode _selectedFileNode;
        public FileNode SelectedFileNode
        {
            get => _selectedFileNode;
            // SelectedObject returns this property's value, so both notifications are raised
            // together.
            set { _selectedFileNode = value; RaisePropertyChanged(nameof(SelectedFileNode)); RaisePropertyChanged(nameof(SelectedObject)); }
        }

        private DelegateCommand<FileNode> _gotoCmd;
        public ICommand GotoCmd
        {
            get
            {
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
                // Any exception while showing the child's view is caught and discarded, so the
                // command ends without an error.
                SdCard.MainRegion.ShowView(fn.View);
            }
            catch (Exception)
            {
            }
        }

        private DelegateCommand _deleteItemCmd;
        public ICommand DeleteItemCmd
        {
            get
            {
                if (this._deleteItemCmd == null)
                {
                    this._deleteItemCmd = new DelegateCommand(this.DeleteSdCardFolder, this.CanDeleteSdCardFolder);
                }
                return this._deleteItemCmd;
            }
        }

        private void DeleteSdCardFolder()
        {
            try
            {
                SdCard.DeleteFileNode(this);
                // Runs only if DeleteFileNode returns without throwing; on failure the error is
                // logged and the children and view history entries stay in place.
                CleanUp();
            }
            catch (Exception e)
            {
                Log.Error("Error while deleting file from SD card", e);
            }
        }

        private bool CanDeleteSdCardFolder()
        {
            // With no System the null-conditional yields null, which the next line turns into
            // false, disabling the command.
            bool? retVal = SdCard.System?.HasUserRight(UserRights.UR_DELETESDCARD);
            return retVal ?? false;
        }

        public override bool HasDateTime => false;

        public override void CleanUp()
        {
            // Visits children implementing ICleanUp; every FileNode does, so nested folders clean
            // up recursively before this folder's own view is removed.
            foreach (var child in FileNodes.OfType<ICleanUp>())
            {
                child.CleanUp();
            }
            base.CleanUp();
        }
    }
}
