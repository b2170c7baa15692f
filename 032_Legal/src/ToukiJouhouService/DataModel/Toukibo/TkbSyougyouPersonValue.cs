/*
 * Parses one valid registry line for a person into address, a seven-character heading, name,
 * former surname and trailing text, and flags whether the accounting-limited auditor clause
 * appears. The constructor runs Parse once. Parse reads lines top to bottom: address lines come
 * until the first line of seven characters, a full-width space and a name; name lines come after
 * that until a blank line; everything from the blank line on is trailing text. The getters flatten
 * the fields on each call.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;


namespace Legal.ToukiJouhouService.DataModel.Toukibo
{
	/// <summary>
	/// 商業登記簿　人物値クラス
	/// 役員、社員、支配人等を含む。
	/// </summary>
	public class TkbSyougyouPersonValue
	{
		#region public プロパティ

		/// <summary>氏名の文字列値（複数行は連結表示用、NLパスおよび読み仮名パス対象なし）</summary>
		public string NameStringValue
		{
			// Names are joined and stripped of all whitespace; the heading and address getters
			// only trim the ends.
			get
			{
				// ※TJSCharStringはStringと異なり、Equals, ==, !=オプレータが全て大文字・小文字、長音符、
				// アポストロフィを区別するので、TJSCharString型の値を完全一致リテラルと比較等しないこと。
				return _txName.ConcatToSingleLine().ToNoWhitespaceText().ToPlainVarLenString().Trim();
			}
		}

		/// <summary>旧氏の文字列値（複数行は連結表示用、NLパスおよび読み仮名パス対象なし）</summary>
		public string KyuuseiStringValue
		{
			get
			{
				// ※TJSCharStringはStringと異なり、Equals, ==, !=オプレータが全て大文字・小文字、長音符、
				// アポストロフィを区別するので、TJSCharString型の値を完全一致リテラルと比較等しないこと。
				return _txOldName.ConcatToSingleLine().ToNoWhitespaceText().ToPlainVarLenString().Trim();
			}
		}

		/// <summary>氏名欄の片仮名の文字列値（複数行は連結表示用、NLパスおよび読み仮名パス対象なし）</summary>
		public string KatagakiStringValue
		{
			get
			{ 
				// ※TJSCharStringはStringと異なり、Equals, ==, !=オプレータが全て大文字・小文字、長音符、
				// アポストロフィを区別するので、TJSCharString型の値を完全一致リテラルと比較等しないこと。
				return _txKagaki.ConcatToSingleLine().ToPlainVarLenString().Trim();
			}
		}

		/// <summary>住所値の文字列値（複数行は連結表示用、NLパスおよび読み仮名パス対象なし）</summary>
		public string AddressStringValue
		{
			get
			{
				// ※TJSCharStringはStringと異なり、Equals, ==, !=オプレータが全て大文字・小文字、長音符、
				// アポストロフィを区別するので、TJSCharString型の値を完全一致リテラルと比較等しないこと。
				return _txAddr.ConcatToSingleLine().ToPlainVarLenString().Trim();
			}
		}

		/// <summary>担当欄値の文字列値（複数行は連結表示用、NLパスおよび読み仮名パス対象なし）</summary>
		public string EtcStringValue
		{
			// Unlike the other getters, this keeps the multi-line form instead of joining the
			// lines into one.
			get
			{
				// ※TJSCharStringはStringと異なり、Equals, ==, !=オプレータが全て大文字・小文字、長音符、
				// アポストロフィを区別するので、TJSCharString型の値を完全一致リテラルと比較等しないこと。
                return _txEtc.GetMultiLinePlainString().Trim();
			}
		}

		/// <summary>監査役の監査の範囲を会計に関するものに限定する旨の定款の定めがあるか</summary>
		public bool IsKaikeiGenteiKansayaku { get; private set; }


		#endregion


		#region Privete定数

		/// <summary>カタカナ名の行（group["kata"]=先頭７文字, group["name"]=氏名）</summary>
		private const string Ptn_KataNameLine = @"^(?<kata>.{7})　(?<name>.*)";

		/// <summary>旧氏付きのカタカナ名の行（group["kata"]=先頭７文字, group["name"]=氏名, group["oname"]=旧氏）</summary>
        private const string Ptn_KataNameLine2 = @"^(?<kata>.{7})　(?<name>.*)（(?<oname>.*)）";

        #endregion


        #region Pirvate 変数

		/// <summary>氏名値テキスト</summary>
		TJSCharText _txName = new TJSCharText();

		/// <summary>旧氏名値テキスト</summary>
		TJSCharText _txOldName = new TJSCharText();

		/// <summary>氏名片仮名値テキスト</summary>
		TJSCharText _txKagaki = new TJSCharText();

		/// <summary>住所値テキスト</summary>
		TJSCharText _txAddr = new TJSCharText();

		/// <summary>担当等値テキスト</summary>
		TJSCharText _txEtc = new TJSCharText();

        #endregion

        #region internal メソッド

		/// <summary>コンストレクタ</summary>
		/// <param name="tkItem">商業登記簿 登記事項行項目</param>
		internal TkbSyougyouPersonValue(TkbSyougyouToukiLine tkItem)
		{
			Parse(tkItem);
		}

		#endregion


        #region Private メソッド

		/// <summary>パース</summary>
		/// <param name="tkItem">有効な登記事項行</param>
		private void Parse(TkbSyougyouToukiLine tkItem)
		{
			// Clearing first makes an early return on a null line or value leave these fields
			// empty.
			_txName.Clear();
			_txKagaki.Clear();
			_txAddr.Clear();
			_txOldName.Clear();

			if (tkItem == null)
				return;
			TJSCharText tx = tkItem.GetMultiLineValue();
			if (tx == null)
				return;

			// 監査役の監査の範囲を会計に関するものに限定する旨の定款の定めがある場合、
			// その文言が行をまたいだ位置に存在する場合がある。文章の流れで改行されているので判定時は対策をとること。
			string itemValue = tx.ConcatToSingleLine().ToPlainFixLenString();
			if (itemValue.Contains(@"監査役の監査の範囲を会計に関するものに限定する旨の定款の定めがある"))
				this.IsKaikeiGenteiKansayaku = true;
				
			// 営業所欄が複数行にわたって記載されている場合があるので、
			// 読み仮名は１行の場合のみ記録する（CV-14969対応）。
			// ※外国人名等録取型では、1行以上記録するべきだが現行では未対応。
			bool isOneLineNameItem = false; // 名前項目は複数行？
			bool isEtc = false;

			// Reader作成後はtxの編集をしないこと（Readerの内容が変わってしまうので）。
			TkbTextReader reader = new TkbTextReader(tx);
			// isOneLineNameItem turns true at the first heading-plus-name line and stays true;
			// before that, every line is address. After it, a blank line seen once a heading is
			// stored sets isEtc, and from then on every line, the blank one included, goes to
			// _txEtc.
			while (reader.HasMoreLines())
			{
				// 監査役の監査の範囲を会計に関するものに限定する旨のフレーズは除外する。
				if (IsKaikeiGenteiKansayaku)
				{
					// With the flag set, any line holding either half of the phrase is skipped, so
					// it reaches neither address, name nor trailing text.
					string trm = reader.CurrentLine.ToPlainFixLenString();
					if (trm.Contains(@"監査役の監査の範囲を会計に関するものに限定") || trm.Contains(@"する旨の定款の定めがある"))
					{
						reader.MoveNextLine();
						continue;
					}
				}

				// まず住所の行を登録する。
				if (!isOneLineNameItem)
				{
					// まず住所の行を登録して…
					if (IsKatagakiNameFirstLine(reader))
						isOneLineNameItem = true;
					else
						_txAddr.Lines.Add(reader.CurrentLine);
				}

				// 住所の後、会社名つまりカタカナの名前の行である。
				if (isOneLineNameItem)
				{
					//まずは読み仮名の行等を登録しない扱いとして設定する。
					if (!isEtc && _txKagaki.Lines.Count > 0 && reader.CurrentLine.IsEmptyContent())
						isEtc = true;

					// 読み仮名等の前で有効な値行を１行のみ登録する。
					if (!isEtc)
					{
						// 旧氏付きの行であれば旧氏付きのパターンを使用する
						string regex = Ptn_KataNameLine;
						// The parenthesised pattern is tried first because the plain one would
						// leave "（…）" inside the name. Example: seven heading characters, a
						// full-width space and "X（Y）" give that heading, name "X" and former
						// surname "Y".
						if (reader.IsRegexMatch(Ptn_KataNameLine2))
							regex = Ptn_KataNameLine2;

						Match m = reader.RegexMatch(regex);

						// Before the blank line, each matching line adds one more heading and name
						// entry, and non-matching lines are dropped.
						if (m.Success)
						{
							TJSCharText kataVal = new TJSCharText();
							reader.AddCurrentLineMatchGroupValue(m.Groups["kata"], kataVal);
							_txKagaki.Lines.Add(kataVal.ConcatToSingleLine());

							TJSCharText nameVal = new TJSCharText();
							reader.AddCurrentLineMatchGroupValue(m.Groups["name"], nameVal);
							_txName.Lines.Add(nameVal.ConcatToSingleLine());

							// 旧氏の値を登録する
							if (regex.Equals(Ptn_KataNameLine2))
							{
								TJSCharText oldnameVal = new TJSCharText();
								reader.AddCurrentLineMatchGroupValue(m.Groups["oname"], oldnameVal);
								_txOldName.Lines.Add(oldnameVal.ConcatToSingleLine());
							}
						}
					}
					else
					{
						_txEtc.Lines.Add(reader.CurrentLine);
					}
				}

				reader.MoveNextLine();
			}
        }

        /// <summary>
		/// 現在の行が、"「カタカナ　」"に当たる行かを判定する。
        /// </summary>
        /// <param name="reader">テキストリーダ</param>
		/// <returns>カタカナ名値の値が空ではない場合は、Trueを返す。</returns>
        private bool IsKatagakiNameFirstLine(TkbTextReader reader)
		{
			// Any exception from the match is swallowed and reported as false, so that line is
			// kept as address.
			try
			{
				// Both groups are trimmed before the emptiness test, so a heading or name made
				// only of whitespace does not count.
				Match m = reader.RegexMatch(Ptn_KataNameLine);
				if (m.Success)
				{
					string s1 = m.Groups["kata"].Value.Trim();
					string s2 = m.Groups["name"].Value.Trim();

					// 片仮名部分と氏名部分の両方に値がある場合。
					if ((!string.IsNullOrEmpty(s1)) && (!string.IsNullOrEmpty(s2)))
						return true;
				}
			}
			catch
			{
			}
            return false;
        }

		#endregion

	}
}
