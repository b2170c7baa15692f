/*
 * View model over one HtmlBatchPrinter. It exposes the printer list, current printer and print
 * items for binding, prints the items, and opens the printer setting dialog through a command. The
 * printer is created lazily, so every member shares one instance, and Dispose releases it only if
 * it was created.
 */
using System;
using System.Windows;
using System.Windows.Input;

using Legal.UI.Util.Print.Html;
using JalsaLia.UI.Core.Util;
using System.Collections.Generic;

namespace Legal.Tokinet.Anken.HtmlPrint
{
    public class IkkatuPrintVM : VMBase, IDisposable
    {
        private HtmlBatchPrinter _batchprinter;
        /// <summary>
        /// The printer is created on the first access by any member, so a view model that is never
        /// used never creates one.
        /// </summary>
        private HtmlBatchPrinter BatchPrinter
        {
            get
            {
                if (_batchprinter == null)
                {
                    _batchprinter = new HtmlBatchPrinter();
                }
                return _batchprinter;
            }
        }

        /// <summary>
        /// プリンター一覧
        /// </summary>
        public string[] Printers
        {
            get
            {
                // Builds a new array from the printer list on each read.
                return this.BatchPrinter.PrinterList.ToArray();
            }
        }
        /// <summary>
        /// 既定のプリンター名
        /// </summary>
        public string CurrentPrinter
        {
            get
            {
                return this.BatchPrinter.CurrentPrinter;
            }
            set
            {
                this.BatchPrinter.CurrentPrinter = value;
            }
        }
        public List<HtmlPrintItem> PrintItems
        {
            get
            {
                return this.BatchPrinter.PrintItems;
            }
        }

        public void Print()
        {
            this.BatchPrinter.Print();
        }
        ////////////////////////////////////////////////////////////////////////////////
        // 印刷設定
        //

        private ICommand _settingCmd;
        /// <summary>
        /// The RelayCommand is created once and reused on later reads.
        /// </summary>
        public ICommand SettingCmd
        {
            get
            {
                if (_settingCmd == null)
                {
                    _settingCmd = new RelayCommand(OnSetting);
                }
                return _settingCmd;
            }
        }

        /// <summary>
        /// 印刷設定コマンドを実行
        /// </summary>
        public void OnSetting(object parameter)
        {
            this.BatchPrinter.ShowPrinterSetting(IntPtr.Zero);
        }

        public void Dispose()
        {
            if (_batchprinter != null)
            {
                // Only a printer that was actually created is disposed; calling Dispose before any
                // use does nothing.
                _batchprinter.Dispose();
            }
        }
   }
}
