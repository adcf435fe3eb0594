using System.Windows;
using System.Windows.Controls;

namespace DAVFrameworkImplModule
{
	/// <summary>
	/// PasswordBox.Password is not a dependency property, so these attached properties carry it to
	/// and from a binding.
	/// </summary>
	public static class PasswordBoxAssistant
	{
		// Dependency Property
		public static readonly DependencyProperty BoundPassword =
			DependencyProperty.RegisterAttached("BoundPassword", typeof(string), typeof(PasswordBoxAssistant), new PropertyMetadata(string.Empty, OnBoundPasswordChanged));

		/// <summary>
		/// The handler is detached while Password is written, so the box's own PasswordChanged
		/// event does not loop back into BoundPassword.
		/// </summary>
		private static void OnBoundPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is PasswordBox box)
			{
				// Falls die Änderung des neuen Passwortes durch den TwoWay Binding kommt wird das Event wieder entfernt
				box.PasswordChanged -= HandlePasswordChanged;

				var newPassword = (string)e.NewValue;
				// While HandlePasswordChanged is pushing a value, the box already holds it;
				// writing it again would reset the caret.
				if (!GetUpdatingPassword(box))
				{
					box.Password = newPassword;
				}

				// The handler is attached again on every BoundPassword change, even if
				// BindPassword was never set to true.
				box.PasswordChanged += HandlePasswordChanged;
			}
		}

		// Dependency Property
		public static readonly DependencyProperty BindPassword =
			DependencyProperty.RegisterAttached("BindPassword", typeof(bool), typeof(PasswordBoxAssistant), new PropertyMetadata(false, OnBindPasswordChanged));

		private static readonly DependencyProperty UpdatingPasswordProperty =
			DependencyProperty.RegisterAttached("UpdatingPassword", typeof(bool), typeof(PasswordBoxAssistant), new PropertyMetadata(false));

		/// <summary>
		/// BindPassword only switches the box-to-source direction; the source-to-box direction
		/// always runs through the BoundPassword callback.
		/// </summary>
		private static void OnBindPasswordChanged(DependencyObject dp, DependencyPropertyChangedEventArgs e)
		{
			// Wenn die Property im aktuellen Objekt auf true gesetzt wird ergeben sich zwei neue Events.
			// PasswordChanged um bei einer Änderung der Passworteingabe  das BoundPassword zu aktualisieren und ein
			// Callback für das BoundPassword Property, um bei einer Änderung des BoundPasswords (aus ViewModel) die Passworteingabe zu aktualisieren.
			if (dp is not PasswordBox box)
			{
				return;
			}

			// only handle this event when the property is attached to a PasswordBox
			// and when the BindPassword attached property has been set to true
			var wasBound = (bool)e.OldValue;
			var needToBind = (bool)e.NewValue;

			// remove the handler that was added (if present)
			if (wasBound)
			{
				box.PasswordChanged -= HandlePasswordChanged;
			}
			// add a handler for PasswordChanged if needed.
			if (needToBind)
			{
				box.PasswordChanged += HandlePasswordChanged;
			}
		}

		// Wird aufgerufen wenn eine Änderung der Passworteingabe durviert wird.
		private static void HandlePasswordChanged(object sender, RoutedEventArgs e)
		{
			if (sender is not PasswordBox box)
			{
				return;
			}

			// set a flag to indicate that we're updating the password
			SetUpdatingPassword(box, true);

			// push the new password into the BoundPassword property
			SetBoundPassword(box, box.Password);

			SetUpdatingPassword(box, false);
		}

		public static void SetBindPassword(DependencyObject dp, bool value)
		{
			dp.SetValue(BindPassword, value);
		}

		public static bool GetBindPassword(DependencyObject dp)
		{
			return (bool)dp.GetValue(BindPassword);
		}

		public static string GetBoundPassword(DependencyObject dp)
		{
			return (string)dp.GetValue(BoundPassword);
		}

		public static void SetBoundPassword(DependencyObject dp, string value)
		{
			dp.SetValue(BoundPassword, value);
		}

		private static bool GetUpdatingPassword(DependencyObject dp)
		{
			return (bool)dp.GetValue(UpdatingPasswordProperty);
		}

		private static void SetUpdatingPassword(DependencyObject dp, bool value)
		{
			dp.SetValue(UpdatingPasswordProperty, value);
		}
	}
}
