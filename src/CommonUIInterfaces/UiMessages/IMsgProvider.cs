/*
 * Contract for user messages, with enums for severity, button sets and results. The ShowMsg
 * variants post a message with an optional timeout and command. ShowModalMsg and ShowNonModalMsg
 * return the pressed button as a ResultEnum, and DisableMainView and EnableMainView switch the
 * main view off and on.
 */
using System;
using System.Windows.Input;

namespace CommonUIInterfaces.UiMessages
{
    public enum ErrorLevelEnum { Info, Warning, Error, FatalError, Question, None }
    public enum ButtonSetEnum { Ok, OkCancel, YesNo, YesNoCancel, None, Close }
    /// <summary>
    /// OK and CANCEL are aliases with the same values as Ok and Cancel, so ResultEnum.OK ==
    /// ResultEnum.Ok is true.
    /// </summary>
    public enum ResultEnum { Ok, Cancel, Yes, No, OK = Ok, CANCEL = Cancel }

    public interface IMsgProvider
    {
        void ShowMsg(object msg, ErrorLevelEnum errorLevel, double? timeout = null);
        void ShowMsg(ICommand cmd, object msg, ErrorLevelEnum errorLevel, double? timeout = null);
        void ShowMsg(string msgOrigin, string msgText, ErrorLevelEnum errorLevel, double? timeout = null);
        void ShowMsg(ICommand cmd, string msgOrigin, string msgText, ErrorLevelEnum errorLevel, double? timeout = null);
        ResultEnum ShowModalMsg(String caption, Object body, ButtonSetEnum buttonSet, ErrorLevelEnum errorLevel = ErrorLevelEnum.Warning, ButtonStrings buttonStrings = null);
        ResultEnum ShowNonModalMsg(String caption, Object body, ButtonSetEnum buttonSet, ErrorLevelEnum errorLevel = ErrorLevelEnum.Warning, ButtonStrings buttonStrings = null);
        /// <summary>
        /// The generic form returns a tuple of the pressed result and a TResult that belongs to the
        /// IMsgResultInterface body.
        /// </summary>
        Tuple<ResultEnum, TResult> ShowModalMsg<TResult>(String caption, IMsgResultInterface body, ButtonSetEnum buttonSet, ErrorLevelEnum errorLevel = ErrorLevelEnum.Warning, ButtonStrings buttonStrings = null);
        void DisableMainView();
        void EnableMainView();
    }
}
