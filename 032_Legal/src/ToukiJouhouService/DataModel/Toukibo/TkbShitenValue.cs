/*
 * Splits one branch registry line into an optional leading branch number and the address lines.
 * The constructor runs Parse once. The owning collection may later overwrite the number through
 * SetShitenBangou when this line carried none.
 */
using System;


namespace Legal.ToukiJouhouService.DataModel.Toukibo
{
	/// <summary>
	/// 支店欄値クラス（商業登記簿）
	/// </summary>
	public class TkbShitenValue
	{
		#region internal メソッド

		/// <summary>支店番号（有効な値であること）を設定する</summary>
		/// <param name="value">支店番号の値</param>
		internal void SetShitenBangou(string value)
		{
			_shitenBangou = value;
		}

		#endregion


		#region public プロパティ

		/// <summary>支店番号の文字列値（複数行は連結表示用、NLパスおよび読み仮名パス対象なし）</summary>
		public string ShitenBangouStringValue
		{
			get
			{
				// ※TJSCharStringはStringと異なり、Equals, ==, !=オプレータが全て大文字・小文字、長音符、
				// アポストロフィを区別するので、TJSCharString型の値を完全一致リテラルと比較等しないこと。
				return _shitenBangou;
			}
		}

		/// <summary>支店の住所値（複数行は連結表示用、NLパスおよび読み仮名パス対象なし）</summary>
		public string AddressStringValue
		{
			get
			{
				// ※TJSCharStringはStringと異なり、Equals, ==, !=オプレータが全て大文字・小文字、長音符、
				// アポストロフィを区別するので、TJSCharString型の値を完全一致リテラルと比較等しないこと。
				return _txAddr.ConcatToSingleLine().ToPlainVarLenString().Trim();
			}
		}

		#endregion


		#region Pirvate 変数

		/// <summary>住所値テキスト</summary>
		TJSCharText _txAddr = new TJSCharText();

		/// <summary>支店番号値　値</summary>
		string _shitenBangou = string.Empty;

		#endregion



		#region public メソッド

		#endregion


		#region internal メソッド

		/// <summary>コンストレクタ</summary>
		/// <param name="tkItem">有効な登記事項行</param>
		internal TkbShitenValue(TkbSyougyouToukiLine tkItem)
		{
			Parse(tkItem);
		}

		#endregion


		#region Private メソッド

		/// <summary>パース</summary>
		/// <param name="tkItem">有効な登記事項行</param>
		private void Parse(TkbSyougyouToukiLine tkItem)
		{
			_txAddr.Clear();

			if (tkItem == null)
				return;
			TJSCharText tx = tkItem.GetMultiLineValue();
			if (tx == null)
				return;

            TkbTextReader reader = new TkbTextReader(tx);
            int cnt = 0;
            while (reader.HasMoreLines())
            {
                bool isTeikei = true;

                // Only the first line is tested for the digits-then-whitespace shape. When it
                // matches, the whole trimmed line becomes the branch number, so any text after the
                // digits stays in the number and the line is not added to the address. Example: a
                // first line "12 " yields "12".
                if (cnt == 0)
                {
                    if (reader.IsRegexMatch(@"^\d+\s"))
                    {
                        // 支店番号だった場合
                        _shitenBangou = reader.CurrentLine.ToPlainVarLenString().Trim();
                        isTeikei = false;
                    }
                }
                // Every line not taken as the number, including a first line that fails the test,
                // goes to the address.
                if (isTeikei)
                    _txAddr.Lines.Add(new TJSCharString(reader.CurrentLine));

                reader.MoveNextLine();
                cnt++;
            }
        }

		#endregion

	}
}
