/*
 * Backs a dialog for choosing a component from grouped lists. Picking a group selects its first
 * member, and each change of group or item re-evaluates whether OK may run; OK needs a selected
 * item. Running OK marks the result as OK and calls the CloseAction that the view must supply. The
 * result stays Cancel if the dialog closes any other way.
 */
using System;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Controls;

using CommonDeviceInterfaces.ComponentsDatabase;
using CommonUIInterfaces.I18n;
using CommonServiceLocator;

using Prism.Mvvm;

namespace ComponentsDatabaseModule.ViewModel
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Input;

    using CommonUIInterfaces.UiMessages;

    using Prism.Commands;

    public class SelectSensorViewModel : BindableBase
    {
        private IDatabase _database;

        private List<BaseComponent> _supportedSensors;

        private IEnumerable<IGrouping<BaseComponent, BaseComponent>> _groupComponent;

        private IGrouping<BaseComponent, BaseComponent> _selectedGroup;
        private BaseComponent _selectedItem;

        private Visibility _sensitivityVisible;

        private ICommand _oKCommand;

        private Action<ResultEnum> _closeAction;



        private ResultEnum _componentResult = ResultEnum.Cancel;


        public SelectSensorViewModel()
        {
            this._database = ServiceLocator.Current.GetInstance<IDatabase>();
            this._supportedSensors = new List<BaseComponent>();

            // The predicate is only rechecked when RaiseCanExecuteChanged is called, which the
            // selection setters do.
            this._oKCommand = new DelegateCommand<Window>(this.OkAction, x => this.SelectedItem != null);





        }

        public List<BaseComponent> SupportedSensors
        {
            get => this._supportedSensors;

            set
            {
                this._supportedSensors = value;

                this.RaisePropertyChanged(nameof(this.SupportedSensors));


            }
        }

        public IEnumerable<IGrouping<BaseComponent, BaseComponent>> GroupComponent
        {
            get => this._groupComponent;

            set
            {
                this._groupComponent = value;
                this.RaisePropertyChanged(nameof(this.GroupComponent));

            }
        }


        public IGrouping<BaseComponent, BaseComponent> SelectedGroup
        {
            get => this._selectedGroup;
            set
            {
                this._selectedGroup = value;
                this.RaisePropertyChanged(nameof(this.SelectedGroup));
                // Setting the group to null leaves the previous SelectedItem in place.
                if (this._selectedGroup != null)
                {
                    this.SelectedItem = this._selectedGroup.First();




                }

                ((DelegateCommand<Window>)this.OKCommand).RaiseCanExecuteChanged();
            }
        }


        public BaseComponent SelectedItem
        {
            get => this._selectedItem;
            // Both selection setters cast OKCommand to DelegateCommand<Window>; replacing it with
            // another ICommand type makes them throw.
            set
            {
                this._selectedItem = value;
                this.RaisePropertyChanged(nameof(this.SelectedItem));


                ((DelegateCommand<Window>)this.OKCommand).RaiseCanExecuteChanged();


            }
        }

        public Visibility UploadVisibility
        {
            // Always Hidden; assigned values are discarded.
            get => Visibility.Hidden;
            set { }
        }

        public Visibility SensitivityVisible
        {
            get => this._sensitivityVisible;
            set
            {
                // The assigned value is ignored and visibility is recomputed from the current
                // list: one SensorComponent among three items gives Visible, none gives Hidden.
                this._sensitivityVisible = this._supportedSensors.Any(x => x is SensorComponent)
                                               ? Visibility.Visible
                                               : Visibility.Hidden;

                this.RaisePropertyChanged(nameof(this.SensitivityVisible));


            }
        }


        public ICommand OKCommand
        {
            get => this._oKCommand;
            set
            {
                this._oKCommand = value;
                this.RaisePropertyChanged(nameof(this.OKCommand));

            }
        }

        /// <summary>
        /// Starts as Cancel and becomes OK only in OkAction.
        /// </summary>
        public ResultEnum ComponentResult => this._componentResult;

        private void OkAction(Window window)
        {
            this._componentResult = ResultEnum.OK;
            // CloseAction must be assigned before OK runs, otherwise this call throws
            // NullReferenceException.
            this.CloseAction(ResultEnum.OK);

        }




        public Action<ResultEnum> CloseAction
        {
            get => this._closeAction;
            set => this._closeAction = value;


        }

        public string SensorGroupFilter => @"^ComponentName$|";
    }
}
