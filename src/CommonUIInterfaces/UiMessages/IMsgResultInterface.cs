using System;

namespace CommonUIInterfaces.UiMessages
{
    /// <summary>
    /// Dialog body contract. ResultReady lets the body approve closing before it happens.
    /// CloseCallback fires before the showing call returns. OnCloseDialog runs only after the
    /// dialog returns. Result stays untyped.
    /// </summary>
    public interface IMsgResultInterface
    {
        /// <summary>
        /// grants access to the result of a modal dialog
        /// </summary>
        Object Result { get; }

        /// <summary>
        /// grants access to a flag, which can be set after a modal dialog has been successful finished
        /// but before it is closed
        /// this is needed if a modal dialog has to check, if is could be closed.
        /// This is type independent as IMsgResultInterface
        /// </summary>
        bool ResultReady { get; set; }

        /// <summary>
        /// throws event if the result is ready for evaluation
        /// (needed by older modal dialog messages where result is not evaluated in close method)
        /// </summary>
        event EventHandler<bool> OnResultReadyChanged;

        /// <summary>
        /// this is called from the control which displays the dialog as callback
        /// </summary>
        /// 
        /// <param name="result">the result of the dialog</param>
        /// 
        /// <remarks>this is only called after dialog also returns</remarks>
        void OnCloseDialog(ResultEnum result);

        /// <summary>
        /// Callback that can be called when the dialog is closed.
        /// Parameter: <see cref="ResultEnum"/>
        /// This can be used for more quick evaluation then awaiting the result. The Callback is called before the function will return.
        /// </summary>
        Action<ResultEnum> CloseCallback { get; set; }
    }
}
