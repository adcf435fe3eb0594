/*
 * Validates a grid cell holding an element's size before the edit is accepted. The edited row's
 * element is found from the cell's data context. The new size must be a whole number from 0 to
 * 1999, and start register plus size must not pass MaxRegister. Growing an element must also not
 * push its group's end past the lowest start register of any later group. Each rejection marks the
 * cell critically invalid, shows a localized message and sets the element's ValidityState.
 */
using System;
using System.Linq;
using System.Windows;
using DevExpress.Xpf.Grid;

namespace SeldaRen.Services.ModbusService
{
  public class DxColElementLengthBehavior : AbstractDxColValidator
  {
    public static readonly DependencyProperty ModbusRegisterRangesProperty =
      DependencyProperty.Register("ModbusRegisterRanges", typeof(Profile.IModbusRegisterRanges), typeof(DxColElementLengthBehavior));

    public Profile.IModbusRegisterRanges ModbusRegisterRanges
    {
      get { return (Profile.IModbusRegisterRanges)GetValue(ModbusRegisterRangesProperty); }
      set { SetValue(ModbusRegisterRangesProperty, value); }
    }

    protected override void AssociatedObject_Validate(object sender, GridCellValidationEventArgs e)
    {
      // A null value is rejected with no error text, before any row lookup.
      if (e.Value == null)
      {
        e.IsValid = false;
        e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
        e.ErrorContent = null;
        e.Handled = true;
        return;
      }

      // If the source element, its GridCellData or the row's element can't be found, the method
      // returns and leaves the event args unchanged.
      var row = e.OriginalSource as FrameworkElement;
      if (row == null)
        return;
      GridCellData cellData = row.DataContext as GridCellData;
      if (cellData == null)
        return;
      var muce = cellData.RowData.Row as AbstractModbusUserCfgElement;
      if (muce == null)
        return;

      // parse input String
      string inputString = e.Value.ToString();
      int newValue = 0;
      if (!int.TryParse(inputString, out newValue))
      {
        e.IsValid = false;
        e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
        e.ErrorContent = i18nString["lblValidatorStartRegisterNaN"];
        e.Handled = true;
        muce.ValidityState = MuceState.RegisterOutOfRange;
        return;
      }
      // im range?
      if (newValue < 0 || newValue > 1999)
      {
        e.IsValid = false;
        e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
        e.ErrorContent = i18nString["lblValidatorSizeInRange"];
        e.Handled = true;
        muce.ValidityState = MuceState.RegisterOutOfRange;
        return;
      }
      else if (muce.StartRegister + newValue > ModbusRegisterRanges.MaxRegister)
      {
        // Here the end is start register plus size, checked against MaxRegister. With start 990
        // and MaxRegister 999, size 9 gives 999 and passes, while size 10 gives 1000 and is
        // rejected.
        e.IsValid = false;
        e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
        e.ErrorContent = i18nString["lblValidatorSizeOutOfRange"];
        e.Handled = true;
        muce.ValidityState = MuceState.RegisterOutOfRange;
        return;
      }

      // A smaller size is accepted at once; only an equal or larger size goes on to the group
      // check.
      if (newValue < muce.Size)
        return;

      var viewModel = muce.Parent as Profile.IModbusServiceSettingsViewModel;

      if (viewModel == null)
        return;

      // The group check runs only when some element has a higher GroupId than this one.
      if (viewModel.Muces.Where(g => g.GroupId > muce.GroupId).Count() > 0)
      {
        var gMax = viewModel.Muces.Where(c => c.GroupId == muce.GroupId).Max(x => x.StartRegister + x.Size);
        var gMin = viewModel.Muces.Where(g => g.GroupId > muce.GroupId).Min(x => x.StartRegister);
        // The group's current end grows by the size difference. If the group ends at 110, the next
        // group starts at 112 and size goes from 4 to 6, then 110 + 2 = 112 is allowed because
        // touching is not overlap. Going from 4 to 7 gives 113 > 112, which is rejected as an
        // intersection.
        if ((gMax + (newValue - muce.Size)) > gMin)
        {
          e.IsValid = false;
          e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
          e.ErrorContent = i18nString["lblValidatorSizeGroupIntersection"];
          e.Handled = true;
          muce.ValidityState = MuceState.Intersection;
          return;
        }
      }
    }
  }
}
