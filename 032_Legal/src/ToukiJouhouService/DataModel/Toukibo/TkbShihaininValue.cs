/*
 * Turns one valid line of a manager entry into name, address and business-office text. The
 * constructor runs Parse once. Parse finds the first line starting with "営業所" and a full-width
 * space, collects the office location from that line on, and splits the lines before it into
 * address and name by how many there are. The three getters flatten the filled TJSCharText fields
 * on every call, so nothing is cached and no call order is needed beyond construction.
 */
using System;
using System.Text.RegularExpressions;


namespace Legal.ToukiJouhouService.DataModel.Toukibo
{
	/// <summary>
	/// 支配人欄値クラス（商業登記簿）
	/// </summary>
	public class TkbShihaininValue
	{
		#region public プロパティ

		/// <summary>名前の文字列値（複数行は連結表示用、NLパスおよび読み仮名パス対象なし）</summary>
		public string NameStringValue
		{
			// Lines are joined and all whitespace is removed before trimming, so a name broken
			// over two lines comes back as one unbroken string; the address and office getters
			// only trim the ends.
			get
			{
				// ※TJSCharStringはStringと異なり、Equals, ==, !=オプレータが全て大文字・小文字、長音符、
				// アポストロフィを区別するので、TJSCharString型の値を完全一致リテラルと比較等しないこと。
				return _txName.ConcatToSingleLine().ToNoWhitespaceText().ToPlainVarLenString().Trim();
			}
		}

		/// <summary>住所の文字列値（複数行は連結表示用、NLパスおよび読み仮名パス対象なし）</summary>
		public string AddressStringValue
		{
			get
			{
				// ※TJSCharStringはStringと異なり、Equals, ==, !=オプレータが全て大文字・小文字、長音符、
				// アポストロフィを区別するので、TJSCharString型の値を完全一致リテラルと比較等しないこと。
				return _txAddr.ConcatToSingleLine().ToPlainVarLenString().Trim();
			}
		}

		/// <summary>営業所の文字列値（複数行は連結表示用、NLパスおよび読み仮名パス対象なし）</summary>
		public string EigyousyoStringValue
		{
			get
			{
				// ※TJSCharStringはStringと異なり、Equals, ==, !=オプレータが全て大文字・小文字、長音符、
				// アポストロフィを区別するので、TJSCharString型の値を完全一致リテラルと比較等しないこと。
				return _txEigyousyo.ConcatToSingleLine().ToPlainVarLenString().Trim();
			}
		}


		#endregion


		#region Privete定数

		/// <summary>営業所所在地の行（group["eigyousyo"]=先頭３文字, group["syozai"]=所在地）</summary>
		private const string Ptn_EigyousyoLine = @"^(?<eigyousyo>.{3})　(?<syozai>.*)";

        #endregion


        #region Pirvate 変数

		/// <summary>氏名値テキスト</summary>
		TJSCharText _txName = new TJSCharText();

		/// <summary>住所値テキスト</summary>
		TJSCharText _txAddr = new TJSCharText();

		/// <summary>営業所値テキスト</summary>
		TJSCharText _txEigyousyo = new TJSCharText();


		#endregion



		#region public メソッド

		#endregion


		#region internal メソッド

		/// <summary>コンストレクタ</summary>
		/// <param name="tkItem">有効な登記事項行</param>
		internal TkbShihaininValue(TkbSyougyouToukiLine tkItem)
		{
			Parse(tkItem);
		}

		#endregion


		#region Private メソッド

		/// <summary>パース</summary>
		/// <param name="tkItem">有効な登記事項行</param>
		private void Parse(TkbSyougyouToukiLine tkItem)
		{
			// Clearing first means each early return below leaves all three properties as empty
			// strings.
			_txName.Clear();
			_txAddr.Clear();
			_txEigyousyo.Clear();

			if (tkItem == null)
				return;
			TJSCharText tx = tkItem.GetMultiLineValue();
			if (tx == null)
				return;



			// 営業所行より前の行は、住所と氏名の行である。
			// このため、営業所行の位置から読み取り行数を決定する。

			// 営業所の位置（営業所行となるインデックス）
			int eigyousyoIndex = -1;

			// Reader作成後はtxの編集をしないこと（Readerの内容が変わってしまうので）。
			TkbTextReader reader = new TkbTextReader(tx);
			// One pass over the lines: the first qualifying office line fixes eigyousyoIndex, and
			// from then on each line matching the pattern adds its location group to the office
			// text, while lines that do not match add nothing.
			while (reader.HasMoreLines())
			{
				// 最初の営業所行を特定
				if (eigyousyoIndex < 0 && IsEigyousyoFirstLine(reader))
					eigyousyoIndex = reader.CurrentIdx;

				if (eigyousyoIndex >= 0)
				{
					Match m = reader.RegexMatch(Ptn_EigyousyoLine);
					if (m.Success)
						reader.AddCurrentLineMatchGroupValue(m.Groups["syozai"], _txEigyousyo);
				}
				reader.MoveNextLine();
			}

			// If no office line was found, name and address stay empty even when the value has
			// lines. Otherwise, one line before the office line is the name, and two lines are
			// address then name.
			if (eigyousyoIndex >= 0)
			{
				switch (eigyousyoIndex)
				{
					// 先頭行が営業所行である場合は、氏名・住所を設定しない。
					case 0:
						break;

					case 1:
						_txName.Lines.Add(tx.Lines[0]);
						break;

					case 2:
						_txAddr.Lines.Add(tx.Lines[0]);
						_txName.Lines.Add(tx.Lines[1]);
						break;

					default:
					{
						if (eigyousyoIndex > 2)
						{
							// 前後関係から行が会社名の行かを判定する。
							int cap = eigyousyoIndex - 1;
							if (tx.Lines[cap].Trim().IsCandidateOfPartyName())
							{
								// 最後の連続行以外は住所である。
								for (int r = 0; r < cap; r++)
									_txAddr.Lines.Add(tx.Lines[r]);
								_txName.Lines.Add(tx.Lines[cap]);
							}
							else
							{
								bool isAddr = false;
								for (int i = 0;i < eigyousyoIndex; i++ )
								{
									if ( ! isAddr)
									{
										if (i > 0)
										{
											if (!  _txAddr.IsContinuationLine(i - 1)  )
												// 住所の継続行でない場合
												isAddr = true;
											else if (i + 1 >= eigyousyoIndex)
												// 営業所行の直前の場合。継続行であっても、名称を記載する可能性がある
												isAddr = true;
										}
									}
									if (! isAddr)
										_txAddr.Lines.Add(tx.Lines[i]);
									else
										_txName.Lines.Add(tx.Lines[i]);
								}
							}
						}
						break;
					}
				}
			}
		}

		/// <summary>
		/// 現在の行が、"営業所　"ではじまる行かを判定する。
		/// </summary>
		/// <param name="reader">テキストリーダ</param>
		/// <returns>営業所　ではじまり、かつ営業所所在地の値が空ではない場合は、Trueを返す。</returns>
		private bool IsEigyousyoFirstLine(TkbTextReader reader)
		{
			// Both groups must be non-empty and the first three characters must equal "営業所"
			// exactly; a line with nothing after the full-width space is not taken as the office
			// line.
			Match m = reader.RegexMatch(Ptn_EigyousyoLine);
			if (m.Success)
			{
				string eig = m.Groups["eigyousyo"].Value;
				string z = m.Groups["syozai"].Value;

				// 先頭部と所在地パート値があり、
				// 先頭部が「営業所」と一致した場合。
				if ((!string.IsNullOrEmpty(eig)) && (!string.IsNullOrEmpty(z)))
					return eig.Equals(@"営業所");
			}
			return false;
		}

		#endregion

	}
}
