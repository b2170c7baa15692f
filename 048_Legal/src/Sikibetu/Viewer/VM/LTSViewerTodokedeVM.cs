/*
 * Backs the viewer window for one notification-request form record. The creation date is converted
 * to the Japanese era by SikibetuUtil, while the holder's address and name pass straight through
 * from the record. SikibetuPrintParser is given this VM both to build the on-screen document and
 * to print, and closing acts on the window passed to the constructor.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using JalsaLia.UI.Core.Util;
using Legal.Sikibetu.Kenrisya.Model;
using Legal.Sikibetu.Util.Private;

namespace Legal.Sikibetu.Viewer.VM
{
	/// <summary>
	/// 識別情報通知取得用届出様式（claimform）ビューアのViewModel。表示と印刷は同じ文書（SikibetuPrintParser）を使う。
	/// </summary>
	public class LTSViewerTodokedeVM : VMBase
	{
		private readonly Window _window;
		private readonly TSJTodokedeData _value;
		private FlowDocument _document;
		private ICommand _printCommand;
		private ICommand _closeCommand;

		/// <summary>
		/// A file that failed to load comes as null and shows an empty form.
		/// </summary>
		public LTSViewerTodokedeVM(Window window, TSJTodokedeData value)
		{
			_window = window;
			// An empty record replaces null here, so every getter below can read _value without a
			// null check.
			_value = value ?? new TSJTodokedeData();
		}

		/// <summary>作成年月日（和暦）</summary>
		public string SakuseiDate { get { return SikibetuUtil.DateStrToWareki(_value.ExtCreateDate); } }
		public string KenrisyaJuusyo { get { return _value.KeinrisyaJuusyo; } }
		public string KenrisyaSimei { get { return _value.KenrisyaSimei; } }

		/// <summary>画面に表示する文書（印刷と同じ内容）</summary>
		public FlowDocument Document
		{
			get
			{
				// The document is built on the first read only and then cached, so every later
				// binding read returns the same FlowDocument instance.
				if (_document == null)
				{
					_document = new SikibetuPrintParser().CreateDocument(this);
				}
				return _document;
			}
		}

		public ICommand PrintCommand
		{
			get
			{
				if (_printCommand == null)
				{
					_printCommand = new RelayCommand(p => new SikibetuPrintParser().Print(this));
				}
				return _printCommand;
			}
		}

		public ICommand CloseCommand
		{
			get
			{
				if (_closeCommand == null)
				{
					_closeCommand = new RelayCommand(p => _window.Close());
				}
				return _closeCommand;
			}
		}
	}
}
