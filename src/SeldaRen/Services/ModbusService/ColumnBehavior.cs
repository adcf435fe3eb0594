/*
 * Grid column behaviors for the Modbus register layout table. The abstract base hooks a column's
 * Validate event while attached and offers helpers to look up a row's group and to move a row to a
 * new start register. MoveToNewPos removes the element from the view model's list and finds its
 * new place by register and bit. It then assigns the group covering the new register, reinserts
 * the element, triggers the view model's remapping and selects and scrolls to the row.
 * DxColBitBehavior is the concrete validator for bit-position cells and reports range errors
 * through localized text and the row's ValidityState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using DevExpress.Xpf.Grid;
using System.Windows.Controls;
using log4net;
using CommonUIInterfaces.I18n;
using System.Reflection;
using DevExpress.XtraEditors.DXErrorProvider;
using SeldaRen.Services.ModbusService.Profile;
using System.Collections.ObjectModel;
using Microsoft.Xaml.Behaviors;

namespace SeldaRen.Services.ModbusService
{
    /// <summary>
    /// Subclasses supply AssociatedObject_Validate; the base subscribes it on attach and
    /// unsubscribes it on detach, so the handler lives only as long as the behavior is attached.
    /// </summary>
    public abstract class AbstractDxColValidator : Behavior<GridColumn>
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        protected CommonUIInterfaces.I18n.I18NResourceDictionary i18nString;
        protected abstract void AssociatedObject_Validate(object sender, GridCellValidationEventArgs e);

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Validate += AssociatedObject_Validate;
            // The localized string dictionary is created on each attach and scoped to the SeldaRen
            // module, so validators can read messages by key such as lblValidatorBitPosRange.
            i18nString = new CommonUIInterfaces.I18n.I18NResourceDictionary();
            i18nString.ModuleId = "SeldaRen";
        }



        protected override void OnDetaching()
        {
            AssociatedObject.Validate -= AssociatedObject_Validate;
            base.OnDetaching();

        }
        /// <summary>
        /// Returns null when the element's parent is not the settings view model or no group has
        /// its GroupId; SingleOrDefault throws if several groups share that id.
        /// </summary>
        protected MuceGroup GetGroup(AbstractModbusUserCfgElement muce)
        {
            IModbusServiceSettingsViewModel vm = muce.Parent as IModbusServiceSettingsViewModel;
            if (vm == null)
            {
                return null;
            }
            return vm.Groups.Where((MuceGroup g) => { return g.Id == muce.GroupId; }).SingleOrDefault<MuceGroup>();
        }
        protected void MoveToNewPos(IModbusServiceSettingsViewModel vm, AbstractModbusUserCfgElement muce, ushort newStartReg, DevExpress.Xpf.Grid.GridControl grid)
        {
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat(">{0}(newStartReg: {1}, muce: {2}/{3}/{4}/{5})", MethodBase.GetCurrentMethod().Name, newStartReg, muce.GroupId, muce.ElementType, muce.DisplayPath, muce.StartRegister);

            }

            try
            {
                int matchingMuceIndex = 0;
                // Removing the element first keeps it out of both the insertion search and the
                // group lookup below.
                vm.Muces.Remove(muce);
                // Picks the first element, in GroupId order, whose last register reaches the
                // target: an element at 10 with Size 2 ends at 11 and matches a newStartReg of 11
                // or lower.
                AbstractModbusUserCfgElement elementToInsertAt = vm.Muces.OrderBy((AbstractModbusUserCfgElement g) => { return g.GroupId; })
                .Where((AbstractModbusUserCfgElement m) => { return ((m.StartRegister + m.Size - 1) >= newStartReg); })
                .FirstOrDefault();

                // When a bit is moved onto a register holding bits, shifts the anchor to the last
                // element on that register whose bit is at or below the moved bit; elements
                // without a bit position compare as null and are skipped.
                if (muce is BoolModbusUserCfgElement && elementToInsertAt is BoolModbusUserCfgElement)
                {
                    byte newBitPos = ((BoolModbusUserCfgElement)muce).BitPos;
                    AbstractModbusUserCfgElement maxBit = vm.Muces.Where(e => e.StartRegister == elementToInsertAt.StartRegister && (e as IBitPositioning)?.BitPos <= newBitPos).LastOrDefault();
                    if (maxBit != null)
                    {
                        elementToInsertAt = maxBit;
                    }
                }
                int newGroupId = GetGroupId(vm.Groups, vm.Muces, newStartReg);
                if (elementToInsertAt != null && elementToInsertAt != null)
                {
                    matchingMuceIndex = vm.Muces.IndexOf(elementToInsertAt);
                    // Inserts after the anchor when its bit is lower than the moved bit; if either
                    // side has no bit position the lifted comparison is false and the element goes
                    // before the anchor.
                    if ((elementToInsertAt as IBitPositioning)?.BitPos < (muce as IBitPositioning)?.BitPos)
                    {
                        matchingMuceIndex++;

                    }
                    muce.StartRegister = newStartReg;
                    muce.GroupId = newGroupId;
                    // The increment can step past the end of the list, in which case the element
                    // is appended instead.
                    if (matchingMuceIndex > (vm.Muces.Count - 1))
                    {
                        vm.Muces.Add(muce);// # Add it as last element at the end if there is no element to place it between
                    }
                    else
                    {
                        vm.Muces.Insert(matchingMuceIndex, muce);
                    }
                }
                else
                {
                    muce.StartRegister = newStartReg;
                    muce.GroupId = newGroupId;
                    vm.Muces.Add(muce);// # Add it as last element at the end if there is no element to place it between
                }
                // Remapping runs only after the element is in its new slot, and selection and
                // scrolling follow so the grid shows the moved row.
                vm.DoRemappingOfRegisterLayout(false);
                grid.SelectedItem = muce;
                int[] selRows = grid.GetSelectedRowHandles();
                if (selRows.Count() > 0)
                {
                    (grid.View as TableView).ScrollIntoView(selRows[0]);
                }

            }
            catch (Exception exc)
            {
                // Exceptions are logged and not rethrown; the debug exit line in finally is
                // written either way.
                Log.Error(exc, exc);

            }
            finally
            {
                if (Log.IsDebugEnabled)
                {
                    Log.Debug($"<{MethodBase.GetCurrentMethod().Name}");
                }
            }
        }

        /// <summary>
        /// Walks groups from last to first and returns the first that has elements and whose lowest
        /// start register is at or below newStartReg; groups starting at 0 and 20 give the second
        /// for 25 and the first for 10. A target below the first group's start still maps to the
        /// first group, and -1 comes back when no group qualifies, such as when every group is
        /// empty.
        /// </summary>
        private int GetGroupId(ObservableCollection<MuceGroup> groups, ObservableCollection<AbstractModbusUserCfgElement> muces, ushort newStartReg)
        {
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat(">{0}(newStartReg: {1})", MethodBase.GetCurrentMethod().Name, newStartReg);

            }

            try
            {
                int Index;
                for (Index = (groups.Count - 1); Index >= 0; Index--)
                {
                    var curMuces = muces.Where(m => m.GroupId == groups[Index].Id);
                    if (curMuces != null && curMuces.Count() != 0)
                    {
                        int groupStartReg = curMuces.Min(s => s.StartRegister);
                        if (newStartReg >= groupStartReg)
                        {
                            return groups[Index].Id;
                        }
                        else if ((Index == 0) && (newStartReg < groupStartReg))
                        {
                            return groups[0].Id;
                        }

                    }
                }
                return -1; // Failure
            }
            finally
            {
                if (Log.IsDebugEnabled)
                {
                    Log.Debug($"<{MethodBase.GetCurrentMethod().Name}");
                }
            }
        }

    }


    public class DxColBitBehavior : AbstractDxColValidator
    {
        /// <summary>
        /// Runs only for rows the TypeOfBOOLINT8Converter marks as bit types; a false result skips
        /// validation, while a null result continues.
        /// </summary>
        protected override void AssociatedObject_Validate(object sender, GridCellValidationEventArgs e)
        {
            var converter = new TypeOfBOOLINT8Converter();
            bool? isBitType = converter.Convert(e.Row, typeof(bool), null, null) as bool?;
            if (isBitType == false)
            {
                return;
            }

            // An empty cell is rejected as critical without a message.
            if (e.Value == null)
            {
                e.IsValid = false;
                e.ErrorType = ErrorType.Critical;
                e.ErrorContent = null;
                e.Handled = true;
                return;
            }

            // Without a cell data context there is no row to flag, so validation ends without a
            // verdict.
            var sourceElement = e.OriginalSource as FrameworkElement;
            if (sourceElement == null)
            {
                return;
            }

            var cellData = sourceElement.DataContext as GridCellData;

            if (cellData == null)
            {
                return;
            }

            DataControlBase grid = (cellData.View as TableView).DataControl;

            AbstractModbusUserCfgElement muce = cellData.RowData.Row as AbstractModbusUserCfgElement;

            IModbusServiceSettingsViewModel vm = muce.Parent as IModbusServiceSettingsViewModel;

            string sourceString = e.Value.ToString();
            byte newBitPos = 0;
            // Text that is not a byte, such as "-1", "300" or "x", is rejected with the range
            // message, marks the row RegisterOutOfRange and asks the view model to rerun its check
            // level.
            if (!byte.TryParse(sourceString, out newBitPos))
            {
                e.IsValid = false;
                e.ErrorType = ErrorType.Critical;
                e.ErrorContent = i18nString["lblValidatorBitPosRange"];
                e.Handled = true;
                muce.ValidityState = MuceState.RegisterOutOfRange;
                vm.DoSetCheckLevel();
                return;
            }
            else
            {
                // Values that parse but exceed 15, such as 16, get the same treatment.
                if (newBitPos < 0 || newBitPos > 15)
                {
                    e.IsValid = false;
                    e.ErrorType = ErrorType.Critical;
                    e.ErrorContent = i18nString["lblValidatorBitPosRange"];
                    e.Handled = true;
                    muce.ValidityState = MuceState.RegisterOutOfRange;
                    vm.DoSetCheckLevel();
                    return;
                }
            }

            // A valid entry only resets the row's state; DoSetCheckLevel is not called on this
            // path.
            muce.ValidityState = MuceState.Valid;
            e.IsValid = true;
            e.Handled = true;

        }



    }




}
