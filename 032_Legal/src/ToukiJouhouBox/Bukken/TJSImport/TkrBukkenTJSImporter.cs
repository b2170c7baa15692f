/*
 * Detects MassyouKaifukuTouki entries in rights-section frames and imports registry data into
 * property data. MassyouKaifukuToukiList.Parse collects qualifying lines into a list.
 * IsMassyouKaifukuToukiWaku and GetMassyouState then answer queries against that list.
 * TkrBukkenTJSImporter.DoImport first checks that both inputs are set and that their property
 * types match. It then picks a title-section converter by type and runs it, and finally runs
 * KenribuConverter twice. HyoudaibuConverterBase copies the location and FudousanBangou before
 * calling the OnImport hook.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

using Legal;
using Legal.ToukiJouhouService.DataModel;
using Legal.ToukiJouhouService.DataModel.Toukibo;

namespace Legal.ToukiJouhouBox.Bukken.TJSImport
{
	/// <summary>
	/// 滅失登記、回復登記の一覧を保持するクラス
	/// </summary>
	internal class MassyouKaifukuToukiList
	{
		/// <summary>
		/// 対象登記記録範囲から滅失登記、回復登記を検出し
		/// 内部に保持します。
		/// </summary>
		internal void Parse(TkbKenribuToukiWakuCollection ku)
		{
			// Items are appended, never replaced, so calling Parse twice over the same range
			// stores each entry twice.
			foreach (TkbKenribuToukiWaku waku in ku)
			{
                foreach (TkbKenribuToukiLine line in waku)
                {
                    if (line.IsNoiseLine())
                        continue;

                    // A line is skipped if its rank number fails to parse or it has a fuki number.
                    // EvalCreate can still reject a line by returning null.
                    var junni = line.JunniBangou.Parse();

                    if (junni != null && junni.HasFukiBangou == false)
                    {
                        var cTouki = MassyouKaifukuTouki.EvalCreate(line);
                        if (cTouki != null)
                            _items.Add(cTouki);
                    }
                }
			}
		}

		/// <summary>
		/// 指定した登記記録枠が滅失回復登記の登記記録枠かどうか判定します
		/// </summary>
		public bool IsMassyouKaifukuToukiWaku(TkbKenribuToukiWaku waku)
		{
			// Linear search comparing each stored line's frame by Equals; an empty list returns
			// false.
			foreach (MassyouKaifukuTouki i in _items)
				if (i.ToukiLine.ToukiWaku.Equals(waku))
					return true;

			return false;
		}

		/// <summary>
		/// 指定した順位番号に付加された滅失回復登記の登記情報を解析し、現在この順位番号の物件が 滅失、回復のどの状態かを返します。
		/// </summary>
		/// <param name="junniBangou">現在の順位番号</param>
		/// <returns>現在対象となっているTkrBukkenのステータス</returns>
		public MassyouTarget GetMassyouState(string junniBangou)
		{
			MassyouTarget result = MassyouTarget.None;

			// Item order matters because each match sets or clears flags in turn. For example, an
			// entry setting X followed by a Kaifuku entry for X leaves X cleared; in the reverse
			// order X stays set.
			foreach (MassyouKaifukuTouki i in _items)
			{
					//滅失回復登記の順位番号に指定したい
					//順位番号を含む
					if (i.Contains(junniBangou))
					{
						// 回復のときは、回復対象のフラグをクリアする
						if (i.IsKaifuku)
							result &= ~i.Target;
						else
							result |= i.Target;
					}
			}

			return result;
		}

		private List<MassyouKaifukuTouki> _items = new List<MassyouKaifukuTouki>();
	}

    /// <summary>
    /// 登記簿情報取込みクラス
    /// </summary>
	public class TkrBukkenTJSImporter : TkrBukkenTJSConverterCtx
	{
		/// <summary>
		/// 登記簿が未設定の空のコンバータを初期化します
		/// </summary>
		public TkrBukkenTJSImporter() { }

		public TkrBukkenTJSImporter(TkrBukkenData bukkenData, TkbFudousanToukibo toukibo)
			: base(bukkenData, toukibo) { }

		/// <summary>
		/// 物件データを取得、
		/// または設定します。
		/// </summary>
        public new TkrBukkenData BukkenData
		{
			get { return base.BukkenData; }
			// Assignment goes through SetBukkenData rather than the base property.
			set { SetBukkenData(value); }
		}

		/// <summary>
		/// 登記簿情報を取得、
		/// または設定します。
		/// </summary>
        public new TkbFudousanToukibo Toukibo
		{
			get { return base.Toukibo; }
			set { SetToukibo(value); }
		}

		/// <summary>
		/// 指定した登記簿データを、物件空間データに取り込みます
		/// </summary>
		public void DoImport()
		{
			if (BukkenData == null)
				throw new ArgumentNullException("BukkenData");

			if (Toukibo == null)
				throw new ArgumentNullException("Toukibo");

			// 変換先物件情報と登記簿情報が
			// 対応するものかをチェックする
			var bukkenType = this.Toukibo.Format.BukkenTypeString;
			var regsBukkenType = this.BukkenData.Key.BukkenType;

			// The format's type string must match the key's BukkenType exactly, or the import
			// stops here.
			if (bukkenType.Equals(regsBukkenType) == false)
				throw new Exception("異なる物件種別に対して処理はできません");

			// 表題部の取り込みを行う
			HyoudaibuConverterBase hyCvt = null;

			switch (this.Toukibo.Format.BukkenType)
			{
				case TkbBukkenType.Tochi:
					// Each cast assumes the toukibo object is the subtype named by
					// Format.BukkenType; a mismatch throws InvalidCastException.
					hyCvt = new TochiConverter(this.BukkenData, (TkbTochiToukibo)this.Toukibo);
					break;
				case TkbBukkenType.Tatemono:
					hyCvt = new TatemonoConverter(this.BukkenData, (TkbTatemonoToukibo)this.Toukibo);
					break;
				case TkbBukkenType.Kubun:
					hyCvt = new KubunConverter(this.BukkenData, (TkbKubunToukibo)this.Toukibo);
					break;
				default:
					throw new Exception("登記簿の物件タイプが特定できませんでした");
			}

			// The title section is converted before either rights pass.
			hyCvt.DoConvert();

            //権利部の取り込みを行う
            KenribuConverter.DoConvert(this, false);
            // KenribuConverter runs twice on this importer, first with false and then with true.
            KenribuConverter.DoConvert(this, true);
		}
	}

	/// <summary>
	/// 表題部の変換を行うコンバータの基底クラス
	/// </summary>
	internal class HyoudaibuConverterBase : TkrBukkenTJSConverterCtx
	{
		protected HyoudaibuConverterBase(TkrBukkenData bukkenData, TkbFudousanToukibo toukibo)
			: base(bukkenData, toukibo) { }

		/// <summary>
		/// インポート元状態を取得します
		/// </summary>
		public TkbHyoudaibu ToukiboHyoudaibu
		{
			get { return Toukibo.Hyoudaibu; }
		}

		/// <summary>
		/// インポート先状態を取得します
		/// </summary>
		public TkrBukkenHyoudaibu BukkenHyoudai
		{
			get { return BukkenData.Hyoudaibu; }
		}

        /// <summary>
        /// 表題部情報の変換、インポートを行います
        /// </summary>
		public void DoConvert()
		{
			// Only the current value of the location lines is stored. Both fields are filled
			// before OnImport runs, so an override sees them already set.
			BukkenHyoudai.Syozai = ToukiboHyoudaibu.SyozaiLines.GetCurrentValue().GetPlainVarString();
			BukkenHyoudai.FudousanBangou = ToukiboHyoudaibu.FudousanBangou.GetPlainVarString();
			OnImport();
		}

		/// <summary>
		/// インポート処理を行います。
		/// </summary>
		protected virtual void OnImport()
		{
		}
	}
}
