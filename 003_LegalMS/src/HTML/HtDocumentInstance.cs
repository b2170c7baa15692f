/*
 * Offers two ways to get an HtDocument. HtDocumentInstance creates and owns a fresh COM HTML
 * document filled from a stream or a string. HtDocumentWrapper wraps an existing document object
 * instead. Both pass true to the base, so disposing them releases the COM document.
 */
using System;
using System.IO;

using Legal.Util.Com;
using Legal.MS.TLB.HTML;
using UnsafeNativeMethods;

namespace Legal.MS.HTML
{
	public class HtDocumentInstance : HtDocument
	{
		#region factory methods
		/// <summary>
		/// HTMLを表すストリームから、ドキュメントを作成します
		/// </summary>
		public static HtDocumentInstance CreateFromStream(Stream stream)
		{
			HtDocumentInstance ret = null;
			try
			{
				ret = new HtDocumentInstance(new HTMLDocument());
				ret.LoadFromStream(stream);
			}
			catch (Exception ex)
			{
				// If loading fails, the partly built document is disposed, releasing its COM
				// object. The error is then rethrown with the original as the inner exception.
				if (ret != null)
				{
					ret.Dispose();
					ret = null;
				}
				throw new Exception("ロードできませんでした", ex);
			}
			return ret;
		}

		public static HtDocumentInstance CreateFromText(string value)
		{
            HtDocumentInstance ret = null;
			try
			{
				ret = new HtDocumentInstance(new HTMLDocument());
				ret.SetDocumentText(value);
			}
			catch (Exception ex)
			{
				// Same cleanup as CreateFromStream: the new document is released before the load
				// error is rethrown.
				if (ret != null)
				{
                    ret.Dispose();
					ret = null;
				}
				throw new Exception("ロードできませんでした",ex);
			}
			return ret;
		}

		#endregion

		private HtDocumentInstance(HTMLDocument instance)
			: base(instance, true)
		{
		}

	}

	internal class HtDocumentWrapper : HtDocument
	{
		#region  factory methods
		public static HtDocumentWrapper CreateFromComObject(object obj, bool releaseWhenError)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}
			// A non-document argument is released only when releaseWhenError is true; in that case
			// the caller gives up its reference even on failure.
			HTMLDocument doc = obj as HTMLDocument;
			if (doc == null)
			{
				if (releaseWhenError)
				{
					ComUtil.ReleaseComObject(obj);
				}
				throw new ArgumentException("HTMLDocumentではありません");
			}
			return new HtDocumentWrapper(doc);
		}

        #endregion
		internal HtDocumentWrapper(HTMLDocument instance)
			: base(instance, true)
		{
		}
	}
}
