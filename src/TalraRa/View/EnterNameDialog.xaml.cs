/*
 * A dialog body that shows an editable name prefilled from the constructor and returns the text
 * box content as Result through IMsgResultInterface. ResultReady starts true, and its setter
 * raises OnResultReadyChanged with the new value. OnCloseDialog does nothing, and CloseCallback is
 * kept for whoever reads it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CommonUIInterfaces.UiMessages;
using GenericUIModule.Views;
using CommonUIInterface.GlobalResources;

namespace TalraRa.View
{
	/// <summary>
	/// Interaktionslogik für EnterNameDialog.xaml
	/// </summary>
	public partial class EnterNameDialog : UserControl, IMsgResultInterface
	{
		private Action<ResultEnum> _closeCallback;
		public EnterNameDialog(string name)
		{
			InitializeComponent();
			nameTB.Text = name;
		}

		private bool _resultReady = true;

		public object Result
		{
			get
			{
				// Read live from the text box, so it reflects the user's edits at the moment of
				// the call.
				return nameTB.Text;
			}
		}
		public void OnCloseDialog(ResultEnum result)
		{
			
		}

		public Action<ResultEnum> CloseCallback
		{
			get
			{
				return _closeCallback;
			}
			set
			{
				_closeCallback = value;
			}
		}

		public bool ResultReady
		{
			get
			{
				return _resultReady;
			}
			set
			{
				_resultReady = value;

				if (this.OnResultReadyChanged != null)
				{
					this.OnResultReadyChanged(this, _resultReady);
				}
			}
		}
		public event EventHandler<bool> OnResultReadyChanged;                                
	}
}
