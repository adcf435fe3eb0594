/*
 * Implements IMsgProvider as one shared MEF part that shows messages in two ways. ShowMsg adds a
 * UIMessage view to "MsgRegion" with an optional automatic timeout. The ShowModalMsg and
 * ShowNonModalMsg overloads build a MsgDialogViewModell and a themed MsgDialog. Modal dialogs are
 * bracketed by DisableMainView and EnableMainView, which count the open modal dialogs and keep an
 * empty-string placeholder view in "OverlayRegion" while the count is above zero.
 * WindowManager.AddWindow makes each modal dialog owned by the one opened before it.
 */
using CommonUIInterface.GlobalResources;
using CommonUIInterfaces.Regions;
using CommonUIInterfaces.UiMessages;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;

namespace UIMessageModule
{
    [Export(typeof(IMsgProvider))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class MsgProvider : IMsgProvider
    {
        /// <summary>
        /// MEF fills the imported fields after construction, so the constructor must not use them.
        /// </summary>
        [Import]
        private IGlobalResourceManager grm;
        [Import]
        IRegionManager _regionMgr;
        
        private int count;
        private readonly object countMutex = new object();
        /// <summary>
        /// The empty-string view is the overlay placeholder; EnableMainView finds it again with
        /// IsNullOrEmpty.
        /// </summary>
        private readonly string dummy = "";

        [ImportingConstructor]
        public MsgProvider()
        {
        }

        private IRegion MsgRegion
        {
            get
            {
                return _regionMgr.Regions["MsgRegion"];
            }
        }

        private IRegion OverlayRegion
        {
            get
            {
                return _regionMgr.Regions["OverlayRegion"];
            }
        }

        public void ShowMsg(string msgOrigin, string msgText, ErrorLevelEnum errorLevel, double? timeout = null)
        {
            ShowMsg(null, 
                new MsgObject 
                { 
                    MsgOrigin = msgOrigin, 
                    MsgText = msgText 
                }, 
                errorLevel, 
                timeout);
        }
        
        public void ShowMsg(ICommand cmd, string msgOrigin, string msgText, ErrorLevelEnum errorLevel, double? timeout = null)
        {
            ShowMsg(cmd,
                new MsgObject
                {
                    MsgOrigin = msgOrigin,
                    MsgText = msgText
                },
                errorLevel,
                timeout);
        }

        public void ShowMsg(object msg, ErrorLevelEnum errorLevel, double? timeout = null)
        {
            ShowMsg(null, msg, errorLevel, timeout);
        }

        /// <summary>
        /// Every ShowMsg overload ends here. The view is added to MsgRegion before its view model
        /// is filled in with the parent region, message, command and level.
        /// </summary>
        public void ShowMsg(ICommand cmd, object msg, ErrorLevelEnum errorLevel, double? timeout = null)
        {
            UIMessage uiMessage = new UIMessage();
            MsgRegion.Add(uiMessage);
            uiMessage.ViewModel.Parent = MsgRegion;
            uiMessage.ViewModel.Msg = msg;
            uiMessage.ViewModel.ClickCmd = cmd;
            uiMessage.ViewModel.ErrorLevel = errorLevel;
            // A timeout of 0 keeps the message until it is dismissed, and any other value is
            // passed to TimeOut. With no timeout, only Info messages get TimeOut(5); for example,
            // a Warning with null stays, while an Info with null is timed out.
            if (timeout.HasValue)
            {
                if (timeout.Value == 0)
                {
                    //not timed out
                }
                else
                {
                    uiMessage.ViewModel.TimeOut(timeout.Value);
                }
            }
            else
            {
                if (errorLevel == ErrorLevelEnum.Info)
                {
                    uiMessage.ViewModel.TimeOut(5);
                }
            }
        }

        public ResultEnum ShowModalMsg(string caption, object body, ButtonSetEnum buttonSet,
            ErrorLevelEnum errorLevel = ErrorLevelEnum.Warning, ButtonStrings buttonStrings = null)
        {
            // A null buttonStrings falls back to a default ButtonStrings. The initializer runs
            // after the constructor, so OkCmd exists when Msg is set.
            MsgDialogViewModell dlgVM = new MsgDialogViewModell(buttonStrings ?? new ButtonStrings())
            {
                Headline = caption,
                ButtonSet = buttonSet,
                Msg = body,
                ErrorLevel = errorLevel
            };
            MsgDialog uiMessage = new MsgDialog(dlgVM);
            grm.SetTheme(uiMessage);

            // The overlay is shown before the blocking ShowDialog and removed after it returns.
            // Result then holds the clicked button, or Cancel if the window closed in another way.
            DisableMainView();
            WindowManager.AddWindow(uiMessage);
            uiMessage.ShowDialog();
            EnableMainView();
            return dlgVM.Result;
        }

        public Tuple<ResultEnum, TResult> ShowModalMsg<TResult>(string caption, IMsgResultInterface body, ButtonSetEnum buttonSet,
            ErrorLevelEnum errorLevel = ErrorLevelEnum.Warning, ButtonStrings buttonStrings = null)
        {
            MsgDialogViewModell dlgVM = new MsgDialogViewModell(buttonStrings ?? new ButtonStrings())
            {
                Headline = caption,
                ButtonSet = buttonSet,
                Msg = body,
                ErrorLevel = errorLevel
            };
            // Lets the body close the dialog itself. Its result goes through the matching button
            // command, so Result is set and the window is closed as if that button had been
            // clicked.
            body.CloseCallback = ((r) => DoCloseAction(r, dlgVM));
            MsgDialog uiMessage = new MsgDialog(dlgVM);
            grm.SetTheme(uiMessage);
            DisableMainView();
            WindowManager.AddWindow(uiMessage);
            uiMessage.ShowDialog();
            EnableMainView();
            object customResult = dlgVM.CustomResult;
            // CustomResult is cast only if it is a TResult; null or another type gives
            // default(TResult), for example 0 for int.
            return new Tuple<ResultEnum, TResult>(dlgVM.Result, customResult is TResult ? (TResult)customResult : default(TResult));
        }

        public ResultEnum ShowNonModalMsg(string caption, object body, ButtonSetEnum buttonSet,
            ErrorLevelEnum errorLevel = ErrorLevelEnum.Warning, ButtonStrings buttonStrings = null)
        {
            MsgDialogViewModell dlgVM = new MsgDialogViewModell(buttonStrings ?? new ButtonStrings())
            {
                Headline = caption,
                ButtonSet = buttonSet,
                Msg = body,
                ErrorLevel = errorLevel
            };
            MsgDialog uiMessage = new MsgDialog(dlgVM) 
            { 
                SizeToContent = System.Windows.SizeToContent.WidthAndHeight 
            };
            grm.SetTheme(uiMessage);
            // Show returns at once, so the returned Result is the initial Cancel. The overlay
            // count and WindowManager are not used for this dialog.
            uiMessage.Show();

            return dlgVM.Result;
        }

        private void DoCloseAction(ResultEnum r, MsgDialogViewModell vm)
        {
            switch(r)
            {
                case ResultEnum.Cancel:
                    vm.CancelCmd.Execute();
                    break;
                case ResultEnum.No:
                    vm.NoCmd.Execute();
                    break;
                case ResultEnum.Ok:
                    vm.OkCmd.Execute();
                    break;
                case ResultEnum.Yes:
                    vm.YesCmd.Execute();
                    break;
                // Results not listed here leave the dialog open.
                default:
                    break;
            }
        }

        public void DisableMainView()
        {
            lock(countMutex)
            {
                // Only the change from 0 to 1 shows the placeholder; for example, two stacked
                // dialogs give a count of 2 but one overlay.
                if(count == 0)
                {
                    OverlayRegion.ShowView(dummy);
                }
                count++;
            }
        }

        public void EnableMainView()
        {
            lock (countMutex)
            {
                count--;
                // The count is clamped at 0, so an extra call cannot drive it negative. The
                // placeholder is removed only if it is actually found in the region.
                if (count <= 0)
                {
                    count = 0;
                    var view = OverlayRegion.FindView<string>(v => string.IsNullOrEmpty(v));
                    if (view == dummy)
                    {
                        OverlayRegion.Remove(dummy);
                    }
                }
            }
        }

    }

}
