/*
 * Tracks the update progress of one device for display in the update wizard, and every setter
 * raises a property change so a bound view follows along. Tasks are attached through
 * AddUpdateTask, which weakly subscribes to each task's TaskDone and StillActive events.
 * StillActive copies the sending task's own state, message and, for firmware tasks, percentage
 * into the firmware, backup or reload fields, chosen by task type. TaskDone copies the note of an
 * UpdateTaskException into Notes. UpdateProcessStep creates one set per device key and adds every
 * task of that device to it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using CommonDeviceInterfaces.Device;
using Prism.Mvvm;
using SystemBootLoaderModule.UpdateTasks;

namespace SystemBootLoaderModule.UpdateWizzard
{
    public class UpdateInfoSet : BindableBase
    {
        public UpdateInfoSet(IDeviceKey _deviceKey)
        {
            DeviceKey = _deviceKey;
        }

        /// <summary>
        /// UpdateProcessStep.SetUpdateInfos compares this with Equals to find the existing set for
        /// a task's device, so tasks that share a key land in the same set.
        /// </summary>
        public IDeviceKey DeviceKey { get; private set; }

        private List<UpdateTask> _updateTasks;
        public List<UpdateTask> UpdateTasks
        {
            get
            {
                // The list is created on first read, so AddUpdateTask can append without any list
                // being assigned; the getter never returns null.
                if (_updateTasks == null)
                {
                    _updateTasks = new List<UpdateTask>();
                }

                return _updateTasks;
            }
            private set { _updateTasks = value.ToList(); RaisePropertyChanged("UpdateTasks"); }
        }

        public void AddUpdateTask(UpdateTask task)
        {
            UpdateTasks.Add(task);
            // WeakEventManager holds these handlers weakly, so the subscription alone does not
            // keep this set alive from the task. The event names must match events declared on
            // UpdateTask, and the handlers run on whatever thread raises the event.
            WeakEventManager<UpdateTask, UpdateEventArgs>.AddHandler(task, "TaskDone", UpdateTaskNotes);
            WeakEventManager<UpdateTask, UpdateEventArgs>.AddHandler(task, "StillActive", UpdateTaskProgress);
        }

        /// <summary>
        /// Reads state, message and percent from the sender, not from the event args. All five
        /// firmware card types share one group of fields, so when a device has several firmware
        /// tasks the last one to report wins. Other task types, such as WaitForEvent, leave every
        /// field unchanged.
        /// </summary>
        private void UpdateTaskProgress(object sender, UpdateEventArgs a)
        {
            UpdateTask t = sender as UpdateTask;
            if (t == null)
            {
                return;
            }

            switch (t.TaskType)
            {
                case TaskTypeEnum.ComCard:
                case TaskTypeEnum.MonitorCard:
                case TaskTypeEnum.TempProcCard:
                case TaskTypeEnum.RelayCard:
                case TaskTypeEnum.ComCardPro:
                    FirmwareResult = t.State;
                    FirmwareResultInfo = t.Msg;
                    FirmwareResultPercentage = t.Percent;
                    break;

                case TaskTypeEnum.SaveConfig:
                    BackupResult = t.State;
                    BackupResultInfo = t.Msg;
                    break;

                case TaskTypeEnum.LoadConfig:
                    ReloadResult = t.State;
                    ReloadResultInfo = t.Msg;
                    break;
            }
        }

        private void UpdateTaskNotes(object sender, UpdateEventArgs a)
        {
            // Only an UpdateTaskException carries a note. Null args, no exception or any other
            // exception type leave Notes as it was, and each later noted exception overwrites the
            // previous note.
            if (a != null)
            {
                UpdateTaskException taskEx = a.UpdateException as UpdateTaskException;
                if (taskEx != null)
                {
                    Notes = taskEx.Note;
                }
            }
        }

        private string _deviceName;
        public string DeviceName
        {
            get { return _deviceName; }
            set { _deviceName = value; RaisePropertyChanged("DeviceName"); }
        }
        private string _rackAndSlot;
        public string RackAndSlot
        {
            get { return _rackAndSlot; }
            set { _rackAndSlot = value; RaisePropertyChanged("RackAndSlot"); }
        }

        private UpdateTaskState _backupResult;
        public UpdateTaskState BackupResult
        {
            get { return _backupResult; }
            set { _backupResult = value; RaisePropertyChanged("BackupResult"); }
        }
        private string _backupResultInfo;
        public string BackupResultInfo
        {
            get { return _backupResultInfo; }
            set { _backupResultInfo = value; RaisePropertyChanged("BackupResultInfo"); }
        }

        private UpdateTaskState _firmwareResult;
        public UpdateTaskState FirmwareResult
        {
            get { return _firmwareResult; }
            set { _firmwareResult = value; RaisePropertyChanged("FirmwareResult"); }
        }
        private string _firmwareResultInfo;
        public string FirmwareResultInfo
        {
            get { return _firmwareResultInfo; }
            set { _firmwareResultInfo = value; RaisePropertyChanged("FirmwareResultInfo"); }
        }

        /// <summary>
        /// Filled only for firmware task types, from the task's Percent.
        /// </summary>
        private double _firmwareResultPercentage;
        public double FirmwareResultPercentage
        {
            get { return _firmwareResultPercentage; }
            set { _firmwareResultPercentage = value; RaisePropertyChanged("FirmwareResultPercentage"); }
        }

        private UpdateTaskState _reloadResult;
        public UpdateTaskState ReloadResult
        {
            get { return _reloadResult; }
            set { _reloadResult = value; RaisePropertyChanged("ReloadResult"); }
        }
        private string _reloadResultInfo;
        public string ReloadResultInfo
        {
            get { return _reloadResultInfo; }
            set { _reloadResultInfo = value; RaisePropertyChanged("ReloadResultInfo"); }
        }

        private string _notes;
        public string Notes
        {
            get { return _notes; }
            set { _notes = value; RaisePropertyChanged("Notes"); }
        }

        /// <summary>
        /// Set once, when UpdateProcessStep creates the set, from whether that device's first task
        /// will execute; later tasks for the device do not change it.
        /// </summary>
        private bool _ignore;
        public bool Ignore
        {
            get { return _ignore; }
            set { _ignore = value; RaisePropertyChanged("Ignore"); }
        }
    }
}
