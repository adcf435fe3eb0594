/*
 * Validates a start-register cell and settles conflicts between elements when one is moved. A
 * value that can't be parsed, or whose register span falls outside ModbusRegisterRanges, is
 * rejected with a message naming the allowed minimum and maximum, and the element is marked
 * RegisterOutOfRange. Otherwise the element is marked valid and checked against its neighbours in
 * the view model's GroupId-sorted list. These neighbours are the elements just before and just
 * after it in that order. Any overlap, or a Bool or INT8 element landing on the same register and
 * bit as a neighbour, is passed to MoveToNewPos and the event is marked handled. Entry and exit
 * are logged at debug level.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using log4net;
using DevExpress.Xpf.Grid;

namespace SeldaRen.Services.ModbusService
{
  public class DxColStartRegisterBehavior : AbstractDxColValidator
  {
    private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    public static readonly DependencyProperty ModbusRegisterRangesProperty =
      DependencyProperty.Register("ModbusRegisterRanges", typeof(Profile.IModbusRegisterRanges), typeof(DxColStartRegisterBehavior));

    public Profile.IModbusRegisterRanges ModbusRegisterRanges
    {
      get { return (Profile.IModbusRegisterRanges)GetValue(ModbusRegisterRangesProperty); }
      set { SetValue(ModbusRegisterRangesProperty, value); }
    }

    protected override void AssociatedObject_Validate(object sender, GridCellValidationEventArgs e)
    {
      // Entry is logged here, and the finally block logs exit on every path, including each early
      // return.
      if (Log.IsDebugEnabled)
      {
        Log.DebugFormat(">{0}(sender: {1}, e: {2})", MethodBase.GetCurrentMethod().Name, sender, e);
      }
      try
      {
        if (e.Value == null)
        {
          e.IsValid = false;
          e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
          e.ErrorContent = string.Format((string)i18nString["lblValidatorStartRegisterOutOfRange"], ModbusRegisterRanges.MinRegister, ModbusRegisterRanges.MaxRegister);
          e.Handled = true;

          // With no value, the element is taken from e.Row, because the row lookup further down
          // has not been done yet.
          var operands = e.Row as AbstractModbusUserCfgElement;
          if (operands != null)
            operands.ValidityState = MuceState.RegisterOutOfRange;
          return;
        }

        var row = e.OriginalSource as FrameworkElement;
        if (row != null)
        {
          // Here the DataContext is expected to be a RowData; when it isn't, only a debug message
          // is written.
          var rowData = row.DataContext as RowData;
          if (rowData != null)
          {
            var muce = rowData.Row as AbstractModbusUserCfgElement;
            var viewModel = muce.Parent as Profile.IModbusServiceSettingsViewModel;
            // OrderBy is stable, so elements with the same GroupId keep their order from Muces.
            // Predecessor and successor below mean neighbours in this order, not nearest by
            // register number.
            var muces = viewModel.Muces.OrderBy(g => g.GroupId).ToList();
            var view = rowData.View as TableView;
            var dataControl = view.DataControl as GridControl;
            if (view != null)
            {
              // parse input String
              string inputString = e.Value.ToString();
              UInt16 newValue = 0;
              // Text that is not numeric, is negative or is above 65535 fails this parse and gets
              // the same out-of-range message as the bounds check.
              if (!UInt16.TryParse(inputString, out newValue))
              {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = string.Format((string)i18nString["lblValidatorStartRegisterOutOfRange"], ModbusRegisterRanges.MinRegister, ModbusRegisterRanges.MaxRegister);
                e.Handled = true;
                muce.ValidityState = MuceState.RegisterOutOfRange;
                return;
              }

              // is inputValue in ModbusRegisterRanges? -> else invalid
              if (newValue < ModbusRegisterRanges.MinRegister || newValue + muce.Size - 1 > ModbusRegisterRanges.MaxRegister)
              {
                // The span from newValue to newValue + Size - 1 must fit in the range. With
                // MaxRegister 999 and Size 4, start 996 ends at 999 and passes, while start 997
                // ends at 1000 and is rejected.
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = string.Format((string)i18nString["lblValidatorStartRegisterOutOfRange"], ModbusRegisterRanges.MinRegister, ModbusRegisterRanges.MaxRegister);
                e.Handled = true;
                muce.ValidityState = MuceState.RegisterOutOfRange;
                return;
              }

              if (e.IsValid)
              {
                // The element is marked valid before the neighbour checks, and the MoveToNewPos
                // paths below leave that state as it is.
                muce.ValidityState = MuceState.Valid;
              }

              // IndexOf finds the element's place in the sorted copy, so 0 means it sorts first by
              // GroupId.
              var index = muces.IndexOf(muce);

              // first element
              if (index == 0)
              {
                // if second element intersects
                if (muces.Count > 1 && newValue + muce.Size > muces[1].StartRegister)
                {
                  // A first element is checked only against the next one. With newValue 10, Size 2
                  // and the next element starting at 11, 12 > 11 counts as overlap.
                  MoveToNewPos(viewModel, muce, newValue, dataControl);
                  e.Handled = true;
                }
              }
              else // not first element
              {
                // are in the same group
                var predecessor = muces[index - 1];
                // Two Bool elements may share a register, but not the same bit. The same register
                // and the same BitPos count as a collision.
                if (newValue == predecessor.StartRegister && (muce is BoolModbusUserCfgElement) && (predecessor is BoolModbusUserCfgElement))
                {
                  var bitmuce = muce as BoolModbusUserCfgElement;
                  var bitPredecessor = predecessor as BoolModbusUserCfgElement;
                  if (bitmuce.BitPos == bitPredecessor.BitPos)
                  {
                    MoveToNewPos(viewModel, muce, newValue, dataControl);
                    e.Handled = true;
                    return;
                  }
                }
                // INT8 elements follow the same rule as Bool: same register and same BitPos count
                // as a collision.
                if (newValue == predecessor.StartRegister && (muce is INT8ModbusUserCfgElement) && (predecessor is INT8ModbusUserCfgElement))
                {
                  var bitmuce = muce as INT8ModbusUserCfgElement;
                  var bitPredecessor = predecessor as INT8ModbusUserCfgElement;
                  if (bitmuce.BitPos == bitPredecessor.BitPos)
                  {
                    MoveToNewPos(viewModel, muce, newValue, dataControl);
                    e.Handled = true;
                    return;
                  }
                }
                

                // check, if we are in another group
                if (muces.Count > index + 1)
                {
                  var successor = muces[index + 1];
                  // The same-bit rule is applied to the successor. This matters for elements in
                  // another group that start on the same register.
                  if (newValue == successor.StartRegister)
                  {
                      if ((muce is BoolModbusUserCfgElement) && (successor is BoolModbusUserCfgElement))
                      {
                        var bitmuce = muce as BoolModbusUserCfgElement;
                        var bitSuccessor = successor as BoolModbusUserCfgElement;
                        if (bitmuce != null && bitSuccessor != null)
                        if (bitmuce.BitPos == bitSuccessor.BitPos)
                        {
                          MoveToNewPos(viewModel, muce, newValue, dataControl);
                          e.Handled = true;
                          return;
                        }
                      }

                      if ((muce is INT8ModbusUserCfgElement) && (successor is INT8ModbusUserCfgElement))
                      {
                        var bitUint8a = muce as INT8ModbusUserCfgElement;
                        var bitUint8b = successor as INT8ModbusUserCfgElement;
                        if (bitUint8a != null && bitUint8b != null)
                          if (bitUint8a.BitPos == bitUint8b.BitPos)
                          {
                            MoveToNewPos(viewModel, muce, newValue, dataControl);
                            e.Handled = true;
                            return;
                          }
                      }
                  }
                }
                // if we intersect another element
                if (newValue < predecessor.StartRegister + predecessor.Size)
                {
                  // validation for Bit, which can share a Register
                  if (newValue == predecessor.StartRegister && muce is BoolModbusUserCfgElement && predecessor is BoolModbusUserCfgElement)
                  { }
                  else if (newValue == predecessor.StartRegister && muce is INT8ModbusUserCfgElement && predecessor is INT8ModbusUserCfgElement)
                  { }
                  else
                  {
                    // This is a real overlap with the predecessor. If the predecessor starts at 10
                    // with Size 2, it covers 10 and 11, so newValue 11 (less than 12) overlaps.
                    // The empty branches above let a Bool or INT8 share the predecessor's start
                    // register, because the same-bit case has already returned.
                    MoveToNewPos(viewModel, muce, newValue, dataControl);
                    e.Handled = true;
                    return;
                  }
                }
                // same check with next one, if it exists
                if (muces.Count > index + 1)
                {
                  var successor = muces[index + 1];
                  if (newValue + muce.Size > successor.StartRegister)
                  {
                    // validation for Bit, which can share a Register
                    if (newValue == successor.StartRegister && muce is BoolModbusUserCfgElement && successor is BoolModbusUserCfgElement)
                    { }
                    else if (newValue == successor.StartRegister && muce is INT8ModbusUserCfgElement && successor is INT8ModbusUserCfgElement)
                    { }
                    else
                    {
                      // The end of the new span, newValue + Size, must not pass the successor's
                      // start. Bool or INT8 pairs on the same register are again exempt here.
                      MoveToNewPos(viewModel, muce, newValue, dataControl);
                      e.Handled = true;
                      return;
                    }
                  }
                }
              }
            }
            else
            {
              // The else branches below only write debug messages and leave the event args
              // unchanged.
              if (Log.IsDebugEnabled)
              {
                Log.Debug("tabview is null");
              }
            }
          }
          else
          {
            if (Log.IsDebugEnabled)
            {
              Log.Debug("FrameworkElement is null");
            }
          }
        }
        else
        {
          if (Log.IsDebugEnabled)
          {
            Log.Debug("Muce is null");
          }
        }
      }
      finally
      {
        if (Log.IsDebugEnabled)
        {
          Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
        }
      }
    }
  }
}
