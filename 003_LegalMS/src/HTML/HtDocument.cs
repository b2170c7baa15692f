/*
 * Wraps a COM HTML document and exposes its text, title, ready state, tag lookups and lazily built
 * child collections. DocumentText saves the document through IPersistStreamInit into a memory
 * stream and reads it back as a string. SetDocumentText takes the reverse path: it encodes the
 * string to UTF-8 and loads it. All, Forms and Scripts each create their wrapper once and cache it
 * in a dictionary keyed by name, and Frames caches its wrapper in a field. Disposing releases each
 * cached collection and the frames wrapper before the base class handles the document itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using Legal.Util.Com;
using Legal.MS.TLB.HTML;
using UnsafeNativeMethods;

namespace Legal.MS.HTML
{

	public abstract class HtDocument : AxObjWrapper<HTMLDocument>
	{

        /// <summary>
        /// Values that ReadyState is compared against; the document reports its loading progress as
        /// one of these strings.
        /// </summary>
        public const string ReadyState_uninitialized = "uninitialized";
        public const string ReadyState_loading = "loading";
        public const string ReadyState_loaded = "loaded";
        public const string ReadyState_interactive = "interactive";
        public const string ReadyState_complete = "complete";


		#region 構成要素
		/// <summary>
		/// Null until Frames is first read, and null again after disposal.
		/// </summary>
		private HtFramesCollection _frames;

		/// <summary>
		/// Cache of owned collections keyed by property name ("All", "Forms", "Scripts"). Each
		/// entry is created once and released in DisposeOwnedCollection.
		/// </summary>
		private Dictionary<string, HtOwnedElementCollectionBase> _ownedCollection = new Dictionary<string, HtOwnedElementCollectionBase>();

		#endregion
		protected HtDocument(HTMLDocument instance,bool isNeedReleaseWhenDisposing):base(instance,isNeedReleaseWhenDisposing)
		{
            
		}

		#region disposable

		/// <summary>
		/// Cached collections and frames are released before the base class releases the document
		/// COM object. On the finalizer path (disposing false) none of this runs.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				DisposeOwnedCollection();
				DisposeFramesCollection();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region DocumentText

		public Stream GetDocumentOutputStream()
		{
			// Returns null when the document lacks IPersistStreamInit, and DocumentText turns that
			// into an empty string.
			IPersistStreamInit ip = this.AxInstance as IPersistStreamInit;
			if (ip == null)
			{
				return null;
			}
			using (MemoryStream ms = new MemoryStream())
			{
				IStream stream = new ComStreamFromDataStream(ms);
				// The second argument is fClearDirty; passing false leaves the document's dirty
				// state unchanged.
				ip.Save(stream, false);
				// GetBuffer can be longer than the written data, so the new stream is cut to
				// ms.Length. It is read-only and keeps the same byte array after ms is disposed.
				return new MemoryStream(ms.GetBuffer(), 0, (int)ms.Length, false);
			}

		}

		internal void LoadFromStream(Stream stream)
		{
			// The caller positions the stream first; SetDocumentText rewinds its buffer to 0
			// before calling.
			IPersistStreamInit ip = this.AxInstance as IPersistStreamInit;
			IStream st = new ComStreamFromDataStream(stream);
			ip.Load(st);
		}


		public string DocumentText
		{
			get
			{
				using (Stream st = GetDocumentOutputStream())
				{
					if (st == null)
					{
						return "";
					}
					// StreamReader defaults to UTF-8 and honours a byte-order mark if the saved
					// output begins with one.
					using (StreamReader sr = new StreamReader(st))
					{
						st.Position = 0;
						return sr.ReadToEnd();
					}
				}
			}
		}

		internal void SetDocumentText(string value)
		{
			// Null is loaded as an empty document rather than rejected.
			if (value == null)
			{
				value = "";
			}
			// value.Length is only the initial capacity; UTF-8 may need more bytes, and the stream
			// grows as needed.
			using (MemoryStream ms = new MemoryStream(value.Length))
			{
				// Encoding.UTF8 makes the writer emit a byte-order mark first, so the loader can
				// see the encoding.
				using (StreamWriter w = new StreamWriter(ms, System.Text.Encoding.UTF8))
				{
					w.Write(value);
					// Flush before rewinding; without it, buffered characters would not yet be in
					// ms when Load reads it.
					w.Flush();
					ms.Position = 0;
					// Loading runs inside both usings so the writer cannot close ms before the
					// document has read it.
					LoadFromStream(ms);
				}
			}
		}

		#endregion


		public string Title
		{
			get { return this.AxInstance.title; }
		}

		public IHtElementCollection GetElementsByTagName(string tagName)
		{
			// Each call returns a new wrapper that the caller owns and should dispose.
			return new HtElementCollectionWrapper(this.AxInstance.getElementsByTagName(tagName));
		}

		public HtWindow ParentWindow
		{
			get
			{
				// Returns a new HtWindow each time; it releases the window COM object when
				// disposed, so the caller disposes it.
				return new HtWindow(this.AxInstance.parentWindow);
			}
		}

		public string ReadyState
		{
			get { return this.AxInstance.readyState; }
		}

		#region owned collection.
		/// <summary>
		/// Clearing after release means a later property read rebuilds the wrapper instead of
		/// returning a released collection.
		/// </summary>
		private void DisposeOwnedCollection()
		{
			foreach (HtOwnedElementCollectionBase col in _ownedCollection.Values)
			{
				col.Release();
			}
			_ownedCollection.Clear();
		}


		/// <summary>
		/// Built on first access and then reused. The object belongs to the document and is
		/// released when the document is disposed, so callers must not release it.
		/// </summary>
		public HtOwnedElementCollection All
		{
			get
			{
				HtOwnedElementCollectionBase col;
				if (!_ownedCollection.TryGetValue("All", out col))
				{
					col = new HtOwnedElementCollection(this.AxInstance.all);
					_ownedCollection.Add("All", col);
				}
				return (HtOwnedElementCollection)col;
			}
		}

		/// <summary>
		/// Cached exactly like All, under the key "Forms".
		/// </summary>
		public HtFormElementCollection Forms
		{
			get
			{
				HtOwnedElementCollectionBase col;
				if (!_ownedCollection.TryGetValue("Forms", out col))
				{
					col = new HtFormElementCollection(this.AxInstance.forms);
					_ownedCollection.Add("Forms", col);
				}
				return (HtFormElementCollection)col;
			}
		}

		/// <summary>
		/// Cached exactly like All, under the key "Scripts".
		/// </summary>
		public HtScriptElementCollection Scripts
		{
			get
			{
				HtOwnedElementCollectionBase col;
				if (!_ownedCollection.TryGetValue("Scripts", out col))
				{
					col = new HtScriptElementCollection(this.AxInstance.scripts);
					_ownedCollection.Add("Scripts", col);
				}
				return (HtScriptElementCollection)col;
			}
		}


		/// <summary>
		/// Base for the document-owned collections. It wraps the raw COM collection and exposes
		/// Length, while subclasses add typed indexers. It has no Dispose of its own; the owning
		/// document calls Release.
		/// </summary>
		public abstract class HtOwnedElementCollectionBase
		{
			#region コンストラクタ
			protected HtOwnedElementCollectionBase(IHTMLElementCollection col)
			{
				_col = new HtElementCollectionWrapper(col);
			}

			protected IHtElementCollection Wrapper
			{
				get { return _col; }
			}

			#endregion
			#region Disposable
			internal void Release()
			{
				// Disposing the wrapper releases the underlying COM collection.
				_col.Dispose();
			}
			#endregion
			#region Length

			public int Length
			{
				get
				{
					return _col.Length;
				}
			}
			#endregion
			#region 構成要素
			private HtElementCollectionWrapper _col;

			#endregion

		}
		public class HtFormElementCollection : HtOwnedElementCollectionBase
			
		{
			#region コンストラクタ
			internal HtFormElementCollection(IHTMLElementCollection col):base(col)
			{

			}
			#endregion

			/// <summary>
			/// Each call returns a new wrapper that the caller should dispose, or null when the
			/// factory could not wrap the item.
			/// </summary>
			public IHtFormElement this[int index]
			{
				get
				{
					return (IHtFormElement)this.Wrapper.GetItem(index);
				}
			}

		}

		public class HtScriptElementCollection : HtOwnedElementCollectionBase
		{
			#region コンストラクタ
			internal HtScriptElementCollection(IHTMLElementCollection col):base(col)
			{

			}
			#endregion

			public IHtScriptElement this[int index]
			{
				get
				{
					return (IHtScriptElement)this.Wrapper.GetItem(index);
				}
			}

			/// <summary>
			/// すべてのスクリプト部分を取得します
			/// </summary>
			public string GetAllScripts()
			{
				StringBuilder sb = new StringBuilder();
				// Empty or null script texts are skipped, and each kept text is followed by a
				// newline. For example, scripts "a", "", "b" give "a" + NewLine + "b" + NewLine.
				for(int i=0;i<this.Length;i++)
				{
					// The using disposes each element wrapper, releasing its COM object once its
					// text has been read.
					using (IHtScriptElement element = this[i])
					{
						string text = element.Text;
						if (!string.IsNullOrEmpty(text))
						{
							sb.Append(text);
							sb.AppendLine();
						}
					}
				}
				return sb.ToString();
			}

		}


		public class HtOwnedElementCollection : HtOwnedElementCollectionBase
		{
			#region コンストラクタ
			internal HtOwnedElementCollection(IHTMLElementCollection col):base(col)
			{

			}
			#endregion

			/// <summary>
			/// Returns null when the item at this index cannot be wrapped.
			/// </summary>
			public IHtElement GetItem(int index)
			{
				return this.Wrapper.GetItem(index);
			}

			/// <summary>
			/// Looks up by name or id through the COM item method; returns null when the result
			/// cannot be wrapped.
			/// </summary>
			public IHtElement GetItem(string name)
			{
				return this.Wrapper.GetItem(name);
			}
		}

		#endregion

		#region frames

		/// <summary>
		/// Resetting to null means a Frames read after disposal builds a fresh wrapper rather than
		/// returning a disposed one.
		/// </summary>
		private void DisposeFramesCollection()
		{
			if (_frames != null)
			{
				_frames.Dispose();
				_frames = null;
			}
		}

		/// <summary>
		/// フレームコレクションへのアクセス
		/// </summary>
		public HtFramesCollection Frames
		{
			get
			{
				// Created once and owned by the document, so callers must not dispose it.
				if (_frames == null)
				{
					IHTMLFramesCollection2 col = this.AxInstance.frames;
					_frames = new HtFramesCollection(col);
				}
				return _frames;
			}
		}

		/// <summary>
		/// Each indexed access yields a new HtWindow that the caller owns.
		/// </summary>
		public class HtFramesCollection : AxObjWrapper<IHTMLFramesCollection2>
		{
			#region	コンストラクタ
			internal HtFramesCollection(IHTMLFramesCollection2 col):base(col)
			{
			
			}

			#endregion

			#region 基本情報
			public int Length
			{
				get { return this.AxInstance.length; }
			}

			#endregion
			public HtWindow this[int index]
			{
				get
				{
					return GetItem(index);
				}
			}
			private HtWindow GetItem(int index)
			{
				// item takes its argument by reference as an object, so the index is boxed into a
				// local first.
				object idx = index;
				object obj = this.AxInstance.item(ref idx);
				IHTMLWindow2 win = obj as IHTMLWindow2;
				if (win == null)
				{
					// An item that is not a window is released before the exception, so the failed
					// lookup does not keep a COM reference.
					ComUtil.ReleaseComObject(obj);
					throw new Exception("IHTMLWindow2ではないFrameエレメントです");
				}
				return new HtWindow(win);
			}

		}

		#endregion

    }
}
