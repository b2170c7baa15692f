/*
 * Recognises the property-registry search-condition page and its notice page by HTML title, and
 * turns a navigation request into a command. On the search page, MoveToSeikyuuJikouKakunin casts
 * the arguments to a FudousanNaviCondition, fills the form, then runs AddErrorCheck and
 * SelectHeisaNengappi in that order before returning a click on the forwardBtn element. The notice
 * page always throws OutOfService. Other titles and command types fall through to the base class.
 */
using System;
using System.Windows.Forms;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc
{
	/// <summary>
	/// 法務省の登記情報提供サービス検索条件入力画面（お知らせ画面を含む）
	/// ※お知らせ画面はタイトル、文言で判断できるため、対象とする
	/// </summary>
	class MOJOTGSearchPage : TJWdPageBase, IIEMessagePump
	{
		/// <summary>
		/// 本物検索条件入力画面
		/// </summary>
		const string PageTitle = "検索条件入力 | 不動産登記情報";
		/// <summary>
		/// お知らせ画面（システム時間外）
		/// </summary>
		const string PageTitleOshirase = "お知らせ | オンライン登記情報検索サービス";

		~MOJOTGSearchPage()
		{
		}

		/// <summary>
		/// ページタイトルを見て担当する画面かを判定する
		/// </summary>
		public static bool IsMatchTitle(string htmlTitle)
		{
			// True for either title, so the notice page is also handled by this class.
			return IsMatchTitle(htmlTitle, PageTitle)
				|| IsMatchTitle(htmlTitle, PageTitleOshirase);
		}

		public MOJOTGSearchPage()
			: base(TJSWebDocType.MOJOPSWdImmInput)
		{
		}



		public override ITJSCmd GetCmd(TJSCmdType cmdType, object args)
		{
			// The search title is tested before the notice title, so a title matching both takes
			// the search branch.
			string pageTitle = this.HtmlDocument.Title;

			if (IsMatchTitle(pageTitle, PageTitle))
			{
				switch (cmdType)
				{
					case TJSCmdType.MoveToSeikyuuJikouKakunin:
						#region 請求事項入力状態にする
						// Rejecting null before the cast gives InNavigation with a clear message
						// rather than a cast error.
						if (args == null)
						{
							throw new TJSNavigationException("検索条件が指定されていません", TJSNavigationFinishReason.InNavigation); ;
						}
						FudousanNaviCondition condFudousan;
						try
						{
							// A wrong argument type becomes InNavigation, with the cast exception
							// kept as the inner exception.
							condFudousan = (FudousanNaviCondition)args;
						}
						catch (Exception ex)
						{
							throw new TJSNavigationException("検索条件が設定できませんでした", TJSNavigationFinishReason.InNavigation, ex);
						}

						// GetFudousanForm already throws NavigationError when fudosanForm is
						// absent, so the null check below is a second guard.
						MOJOTGSearchPageFudosanForm form = GetFudousanForm();
						if (form == null)
						{
							throw new TJSNavigationException("検索条件フォームが見つかりません", TJSNavigationFinishReason.InNavigation);
						}

						try
						{
							form.FillSeikyuuJikou(condFudousan);
						}
						catch (TJSNavigationException err)
						{
							// Navigation exceptions pass through unchanged; any other failure
							// below becomes OutOfService without the original exception.
							throw err;
						}
						catch
						{
							throw new TJSNavigationException("自動選択は中止しました", TJSNavigationFinishReason.OutOfService);
						}

						// Both checks must return true; false aborts before the next step, so the
						// button is reached only after both pass.
						bool isOK = false;
						try
						{
							isOK = form.AddErrorCheck();
						}
						catch (TJSNavigationException err)
						{
							throw err;
						}
						catch
						{
							throw new TJSNavigationException("物件追加中のエラーです", TJSNavigationFinishReason.OutOfService);
						}
						if (!isOK)
						{
							throw new TJSNavigationException("自動選択は中止しました", TJSNavigationFinishReason.OutOfService);
						}


						try
						{
							isOK = form.SelectHeisaNengappi();
						}
						catch (TJSNavigationException err)
						{
							throw err;
						}
						catch
						{
							throw new TJSNavigationException("選択物件確認中のエラーです", TJSNavigationFinishReason.OutOfService);
						}
						if (!isOK)
						{
							throw new TJSNavigationException("自動選択は中止しました", TJSNavigationFinishReason.OutOfService);
						}

						// The button is not clicked here; the returned command performs the click.
						HtmlElement element = this.HtmlDocument.GetElementById("forwardBtn");
						if (element == null)
						{
							throw new TJSNavigationException("確定ボタンが認識できません", TJSNavigationFinishReason.OutOfService);
						}
						if (!element.Enabled)
						{
							throw new TJSNavigationException("確定ボタンが無効状態です", TJSNavigationFinishReason.OutOfService);
						}
						return new TJCmdClickOrOnClick(element);
						#endregion
					default:
						break;
				}
			}
			else if (IsMatchTitle(pageTitle, PageTitleOshirase))
			{
				// Both branches throw, so the notice page never yields a command.
				if (this.HtmlDocument.Body.InnerText.IndexOf("システム時間外") > 0)
				{
					throw new TJSNavigationException("システム時間外です", TJSNavigationFinishReason.OutOfService);
				}
				else
				{
					//不明
					throw new TJSNavigationException("お知らせ画面に接続してしまいます", TJSNavigationFinishReason.OutOfService);
				}
			}

			// Unmatched titles and unhandled command types reach the base implementation.
			return base.GetCmd(cmdType, args);
		}

		/// <summary>
		/// 決済手順を取得する
		/// </summary>
		public MOJOPSNavigatorEngine2013 Engine2013
		{
			get;
			set;
		}

		MOJOTGSearchPageFudosanForm GetFudousanForm()
		{
			HtmlElement targetBody = this.HtmlDocument.GetElementById("fudosanForm");
			if (targetBody == null)
			{
				throw new TJSNavigationException("入力フォームが見つかりません", TJSNavigationFinishReason.NavigationError);
			}
			// The page itself is passed to the form along with the element.
			return new MOJOTGSearchPageFudosanForm(targetBody, this);
		}


		#region IIEMessagePump メンバ

		private EventHandler PumpMessageEvt;
		public event EventHandler PumpMessage
		{
			add { PumpMessageEvt += value; }
			remove { PumpMessageEvt -= value; }
		}
		public void DoPump()
		{
			// With no subscribers the delegate is null, so nothing is raised; sender and arguments
			// are both null.
			if (PumpMessageEvt != null)
			{
				PumpMessageEvt(null, null);
			}
		}

		#endregion
	}
}
