/*
 * Holds one resource feed entry (title, published and updated dates, link and the nullable
 * ExistUserID flag) and moves it to and from an XML "entry" element. LoadFrom reads a file through
 * LoadByTransactStream and hands the element to SetXElementValues, while SaveTo wraps the elements
 * from GetXElementValues and writes them with SaveByTransactStream. Both sides use the same child
 * element names, so a saved entry can be loaded back. Loaded tells callers whether the last
 * LoadFrom got through both the read and the parse.
 */
namespace Legal.G2Bridge.Tokinet.DataModel.DownloadResource {
	using System;
	using System.Collections.Generic;
 	using System.Xml.Linq;

	using JalsaLia.Util.Xml;

	/// <summary>
	/// 最新リソースのフィード情報
	/// </summary>
	public class ResourceFeed {
		/// <summary>
		/// <see cref="ResourceFeed"/>クラスの新しいインスタンス
		/// </summary>
		public ResourceFeed() {
			// A new instance reads as not loaded until a LoadFrom call succeeds.
			this.Loaded = false;
		}

		/// <summary>
		/// <see cref="ResourceFeed"/>クラスの新しいインスタンス
		/// </summary>
		/// <param name="feed">初期化する<see cref="ResourceFeed"/>クラスのインスタンス</param> 
		public ResourceFeed(ResourceFeed feed) {
			// A null source leaves every property at its default; Loaded is never copied, so a
			// copy always starts as not loaded.
			if (feed != null) {
				this.Title		= feed.Title;
				this.Published	= feed.Published;
				this.Updated	= feed.Updated;
				this.Link		= feed.Link;
				this.ExistUserID = feed.ExistUserID;
			}
		}

		/// <summary>
		/// 取得元のタイトルを取得・設定します
		/// </summary>
		public string Title { get; set; }
		/// <summary>
		/// 情報の発行日を取得・設定します
		/// </summary>
		public DateTime Published { get; set; }
		/// <summary>
		/// 情報の更新日を取得・設定します
		/// </summary>
		public DateTime Updated { get; set; }
		/// <summary>
		/// 取得元のURLを取得・設定します
		/// </summary>
		public string Link { get; set; }

		/// <summary>
		/// 代理申請者情報の有無を取得・設定します
		/// </summary>
		public bool? ExistUserID { get; set; }
		/// <summary>
		/// 入力元ファイルの読み込みが完了したかどうかを取得・設定します
		/// </summary>
		public bool Loaded{ get; set; }

		/// <summary>
		/// 指定したファイルから入力します
		/// </summary>
		/// <param name="fPath">読み込み元ファイルパス</param>
		public void LoadFrom(string fPath) {
			try {
				// Reset first so that a failed call leaves Loaded false even if an earlier call
				// had set it true.
				this.Loaded = false;
				if (string.IsNullOrEmpty(fPath)) {
					// This is caught by the catch below, so an empty path only leaves Loaded false
					// and nothing reaches the caller.
					throw new ArgumentNullException("FilePath");
				}
				XElement xel = fPath.LoadByTransactStream();
				// If this throws partway, the properties it already assigned keep their new values
				// while Loaded stays false.
				this.SetXElementValues(xel);
				this.Loaded = true;
			} catch {
				//// エラーが発生しても例外を上げない
				//// 明示的にこのメソッドを使ってない
				//// ないならないで代用の仕組みがある
			}
		}

		/// <summary>
		/// 指定したファイルを出力します
		/// </summary>
		/// <param name="fPath">出力先ファイルパス</param>
		public void SaveTo(string fPath) {
			// The root is named "entry", and the array from GetXElementValues becomes its child
			// elements.
			XElement xel = new XElement("entry", GetXElementValues());

			if (string.IsNullOrEmpty(fPath))
				throw new ArgumentNullException("fPath");

			// The target folder is created when missing so the write does not fail on a fresh
			// location.
			string dirPath = System.IO.Path.GetDirectoryName(fPath);
			if (!System.IO.Directory.Exists(dirPath))
				System.IO.Directory.CreateDirectory(dirPath);

			xel.SaveByTransactStream(fPath);
		}

		/// <summary>
		/// 指定した<see cref="XElement"/>からプロパティの値をセットします
		/// </summary>
		/// <param name="src">元となる<see cref="XElement"/>インスタンス</param>
		public void SetXElementValues(XElement src) {
			this.Title = src.GetStringValue("title");
			// DateTime.MinValue is supplied as the default for each date.
			this.Published = src.GetDateTimeValue("published", DateTime.MinValue);
			this.Updated = src.GetDateTimeValue("updated", DateTime.MinValue);
			this.Link = src.GetStringValue("link");
			this.ExistUserID = src.GetNullableBoolValue("ExistUserID");
		}

		/// <summary>
		/// プロパティの値から<see cref="XElement"/>を生成して返します
		/// </summary>
		/// <returns>生成された<see cref="XElement"/>インスタンスを返します</returns>
		public object[] GetXElementValues() {
			List<XElement> retXElm = new List<XElement>() {
				new XElement("title", this.Title)
				, new XElement("published", this.Published)
				, new XElement("updated", this.Updated)
				, new XElement("link", this.Link)
			};

			// A null flag writes no ExistUserID element at all, and reading that back through
			// GetNullableBoolValue is what restores the null.
			if (this.ExistUserID != null) {
				retXElm.Add(new XElement("ExistUserID", this.ExistUserID.Value));
			}

			// Returned as object[] so it can be passed directly as XElement content, as SaveTo
			// does.
			return retXElm.ToArray();
		}
	}
}
