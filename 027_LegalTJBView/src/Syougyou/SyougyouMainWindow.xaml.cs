/*
 * Main window for the box viewer that sizes itself according to read-only mode and reports how it
 * was closed through WindowResult.
 */
using System;
using System.Windows;
using System.Windows.Controls;




namespace Legal.TJBView.Syougyou
{
	/// <summary>
	/// SyougyouWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class SyougyouMainWindow : Window,IMainWindow
	{
        #region Proeprty/Field

        private bool _isReadonly = false;

        #endregion

		#region Constructor

		public SyougyouMainWindow(bool isReadonly)
		{
			this.InitializeComponent();
			_isReadonly = isReadonly;

            try
            {
                // A read-only window takes the work area less 100 in each dimension, so a 1920 by
                // 1040 work area gives 1820 by 940. An editable window opens maximized.
                if (_isReadonly)
                {
                    Rect p = SystemParameters.WorkArea;
                    this.Width = p.Width - 100;
                    this.Height = p.Height - 100;
                }
                else
                {
                    this.WindowState = WindowState.Maximized;
                }
            }
            catch 
            {
            }
		}

        /// <summary>
        /// Stays -1 unless OK sets 0 or Cancel sets 1, so a window closed any other way reads as
        /// -1.
        /// </summary>
        private int _windowResult = -1;
        public int WindowResult
        {
            get { return _windowResult; }
        }

        private void OkButtonClick(object sender, RoutedEventArgs e)
        {
            _windowResult = 0;
            this.Close();
        }

        private void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            _windowResult = 1;
            this.Close();
        }

        /// <summary>
        /// 窗体加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Topmost is raised only here and is cleared in Window_Activated on every activation,
            // which pushes the window to the front when it loads.
            this.Topmost = true;

            try
            {
                this.UpdateLayout();
            }
            catch { }
        }

        private void Window_Activated(object sender, EventArgs e)
        {
            this.Topmost = false;
        }

		#endregion

		#region Override methods

		#endregion
	}
}
