/*
 * Presents a SikibetuTeikyouValue to the viewer. Most properties pass fields straight through,
 * dates are converted to the Japanese era form, and two Visibility properties choose which fields
 * show. Document builds its FlowDocument once and caches it, while PrintCommand hands this view
 * model to a new SikibetuPrintParser on every run. CloseCommand closes the window passed to the
 * constructor.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using JalsaLia.UI.Core.Util;
using Legal.Sikibetu.Teikyou.Model;
using Legal.Sikibetu.Util.Private;

namespace Legal.Sikibetu.Viewer.VM
{
	/// <summary>
	/// 識別情報提供様式（offerform）ビューアのViewModel。表示と印刷は同じ文書（SikibetuPrintParser）を使う。
	/// </summary>
	public class LTSViewerTeikyouVM : VMBase
	{
		private readonly Window _window;
		private readonly SikibetuTeikyouValue _value;
		private FlowDocument _document;
		private ICommand _printCommand;
		private ICommand _closeCommand;

		public LTSViewerTeikyouVM(Window window, SikibetuTeikyouValue value)
		{
			_window = window;
			_value = value;
		}

		/// <summary>作成年月日（和暦）</summary>
		public string SakuseiDate { get { return SikibetuUtil.DateStrToWareki(_value.SakuseiDate); } }
		/// <summary>不動産（物件種別）</summary>
		public string BukkenSyubetu { get { return _value.BukkenSyubetu; } }
		/// <summary>所在・地番で特定したときに表示（それ以外は不動産番号）</summary>
		public Visibility SyozaiVisibility { get { return _value.BukkenKind == "所在" ? Visibility.Visible : Visibility.Collapsed; } }
		public string Syozai { get { return _value.Syozai; } }
		public string Tiban { get { return _value.Tiban; } }
		public string HdoBangou { get { return _value.HdoBangou; } }
		public string GimusyaJuusyo { get { return _value.GimusyaJuusyo; } }
		public string GimusyaSimei { get { return _value.GimusyaSimei; } }
		/// <summary>受付番号で特定したときに表示（それ以外は順位番号）</summary>
		public Visibility UketukeVisibility { get { return _value.UketukeSyubetu == "受付番号" ? Visibility.Visible : Visibility.Collapsed; } }
		/// <summary>甲区・乙区</summary>
		public string UketukeKubun { get { return _value.UketukeKubun; } }
		/// <summary>受付年月日（和暦）</summary>
		public string UketukeDate { get { return SikibetuUtil.DateStrToWareki(_value.UketukeDate); } }

		/// <summary>第本番-枝番号 と同順位符号。本番がなければ空。</summary>
		public string UketukeBangouStr
		{
			get
			{
				// Without a main number, no receipt number is shown at all, not even the same-rank
				// code.
				if (string.IsNullOrEmpty(_value.UketukeHonban))
				{
					return string.Empty;
				}
				// Example: main number 123, branch 4 and code ア give 第123-4号ア; without a branch
				// the result is 第123号ア.
				string ret = "第" + _value.UketukeHonban;
				if (!string.IsNullOrEmpty(_value.UketukeEdaban))
				{
					ret += "-" + _value.UketukeEdaban;
				}
				return ret + "号" + _value.UketukeDoujuniHugou;
			}
		}

		/// <summary>順位番号と同順位符号</summary>
		public string JuniBangouStr { get { return _value.UketukeJuniBangou + _value.UketukeDoujuniHugou; } }
		public string Mokuteki { get { return _value.Mokuteki; } }
		public string KenrisyaSummaryStr { get { return _value.KenrisyaSummaryStr; } }

		/// <summary>画面に表示する文書（印刷と同じ内容）</summary>
		public FlowDocument Document
		{
			get
			{
				// The document is built on first read and then reused, so later changes to the
				// value's fields do not reach what is displayed.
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
					// Each print builds its output from this view model's current property values,
					// not from the cached Document.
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
