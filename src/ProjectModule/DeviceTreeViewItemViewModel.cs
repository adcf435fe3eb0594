/*
 * Represents a node of the device selection tree, wrapping a device, a device container or, at the
 * root, a list of containers. The constructors build all children eagerly. Every node carries the
 * same filter, which decides whether its device may take focus or stay selected.
 */
using CommonDeviceInterfaces.Device;

using Prism.Mvvm;

using System;

using System.Collections.Generic;

using System.Collections.ObjectModel;






namespace ProjectModule

{
    public class DeviceTreeViewItemViewModel : BindableBase

    {

        private object _model;



        public bool Focusable

        {

            get

            {

                return this.Model is IDevice && filter((IDevice)this.Model);

            }

        }



        private Func<IDevice, bool> filter;



        private ObservableCollection<DeviceTreeViewItemViewModel> _childern = new ObservableCollection<DeviceTreeViewItemViewModel>();

        private bool _isSelected;



        /// <summary>
        /// When the model is a container, it gets one child per device, built recursively, so a
        /// device that is itself a container nests further.
        /// </summary>
        public DeviceTreeViewItemViewModel(object model, Func<IDevice, bool> filter)

        {

            this.filter = filter;

            _model = model;

            var container = _model as IDeviceContainer;

            if (container != null)

            {

                foreach (var device in container.Devices)

                {

                    this.Childern.Add(new DeviceTreeViewItemViewModel(device, filter));

                }

            }

        }



        /// <summary>
        /// Root form: the devices of all containers become direct children in one flat level, and
        /// the containers themselves get no node. The root's model is the list, so the root has an
        /// empty Name and can never be selected.
        /// </summary>
        public DeviceTreeViewItemViewModel(IEnumerable<IDeviceContainer> model, Func<IDevice, bool> filter)

        {

            this.filter = filter;

            _model = model;

            var container = _model as IEnumerable<IDeviceContainer>;

            if (container != null)

            {

                foreach (var con in container)

                {

                    foreach (var device in con.Devices)

                    {

                        this.Childern.Add(new DeviceTreeViewItemViewModel(device, filter));

                    }

                }

            }

        }



        public string Name

        {

            get

            {

                if (this._model is IDevice)

                {

                    return ((IDevice)this._model).DisplayName;

                }



                return "";

            }

        }



        public bool IsSelected

        {

            get

            {

                return this._isSelected;

            }



            set

            {

                // A value is kept only if the model is a device that the filter accepts; otherwise
                // it is forced to false. For example, if the view sets true on a rejected device,
                // false is stored, and the notification still fires so the bound view reverts.
                this._isSelected = (this.Model is IDevice && this.filter((IDevice)this.Model)) && value;

                RaisePropertyChanged(nameof(IsSelected));

            }

        }



        public object Model

        {

            get

            {

                return this._model;

            }

        }



        public ObservableCollection<DeviceTreeViewItemViewModel> Childern

        {

            get { return _childern; }

            set { _childern = value; }

        }

    }

}
