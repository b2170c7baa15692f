/*
 * Lets a WPF PasswordBox take part in data binding through attached properties. Setting
 * BindPassword to true subscribes to the box's PasswordChanged event, and each typed change is
 * copied into BoundPassword. When BoundPassword changes from outside, the new value is written
 * back into the box. The private UpdatingPassword flag marks changes that started in the box, so
 * those are not written back.
 */
using System.Windows;
using System.Windows.Controls;

namespace Legal.Tokinet.Exchanger.DataModel.Util
{
    //Passwordbox バインドの問題対応

    public static class PasswordBoxAssistant
    {
        /// <summary>
        /// Bindable copy of the password; a change raises OnBoundPasswordChanged.
        /// </summary>
        public static readonly DependencyProperty BoundPassword = DependencyProperty.RegisterAttached("BoundPassword", typeof(string), typeof(PasswordBoxAssistant), new PropertyMetadata(string.Empty, OnBoundPasswordChanged));
        /// <summary>
        /// Turns syncing on or off; a change attaches or detaches HandlePasswordChanged.
        /// </summary>
        public static readonly DependencyProperty BindPassword = DependencyProperty.RegisterAttached("BindPassword", typeof(bool), typeof(PasswordBoxAssistant), new PropertyMetadata(false, OnBindPasswordChanged));
        /// <summary>
        /// Per-box flag that is true only while HandlePasswordChanged pushes the box's value into
        /// BoundPassword.
        /// </summary>
        private static readonly DependencyProperty UpdatingPassword = DependencyProperty.RegisterAttached("UpdatingPassword", typeof(bool), typeof(PasswordBoxAssistant), new PropertyMetadata(false));

        static void OnBoundPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = d as PasswordBox;

            if (d == null)
                return;

            // Setting Password raises PasswordChanged, so the handler is detached during the write
            // and attached again afterwards to avoid re-entry.
            if (GetBindPassword(d))
            {
                box.PasswordChanged -= HandlePasswordChanged;

                string newPassword = (string)e.NewValue;
                // Skipped when the change came from the box itself, since the box already holds
                // that value.
                if (!GetUpdatingPassword(box))
                    box.Password = newPassword;


                box.PasswordChanged += HandlePasswordChanged;
            }
        }

        static void OnBindPasswordChanged(DependencyObject dp, DependencyPropertyChangedEventArgs e)
        {
            var box = dp as PasswordBox;

            if (box == null)
                return;

            bool wasBound = (bool)(e.OldValue);
            bool needToBind = (bool)(e.NewValue);

            // Detaching before attaching keeps a single subscription when the value is set again.
            if (wasBound)
                box.PasswordChanged -= HandlePasswordChanged;

            if (needToBind)
                box.PasswordChanged += HandlePasswordChanged;
        }

        static void HandlePasswordChanged(object sender, RoutedEventArgs e)
        {
            var box = sender as PasswordBox;

            // The flag is set around the update so that OnBoundPasswordChanged, which runs inside
            // SetBoundPassword, does not write the password back into the box.
            SetUpdatingPassword(box, true);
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
            return (bool)dp.GetValue(UpdatingPassword);
        }

        private static void SetUpdatingPassword(DependencyObject dp, bool value)
        {
            dp.SetValue(UpdatingPassword, value);
        }
    }
}
