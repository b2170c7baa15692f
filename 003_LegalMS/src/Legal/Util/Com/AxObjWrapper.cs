/*
 * Base holder for one COM object that can release it on Dispose.
 */
using System;

using Legal.Util.Com;

namespace Legal.Util.Com
{
	public class AxObjWrapper<T> : IDisposable where T : class
	{

		#region メンバ変数

		private T _comObj;

		private bool _isNeedReleaseWhenDispose;

		#endregion

		#region 内部アクセサ

		protected T AxInstance
		{
			get
			{
				return _comObj;
			}
		}

        public T GetAxInstance()
        {
            return _comObj;
        }

		/// <summary>
		/// Read only at disposal time, so setting it to false before Dispose leaves the COM object
		/// alive.
		/// </summary>
		public bool IsNeedReleaseWhenDisposing
		{
			get
			{
				return _isNeedReleaseWhenDispose;
			}
			set
			{
				_isNeedReleaseWhenDispose = value;
			}
		}

		#endregion

		#region コンストラクタ


		/// <summary>
		/// With this constructor, the object is always released on dispose.
		/// </summary>
		public AxObjWrapper(T instance)
			: this(instance, true)
		{
		}


		public AxObjWrapper(T instance, bool isNeedReleaseWhenDisposing)
		{
			_comObj = instance;
			_isNeedReleaseWhenDispose = isNeedReleaseWhenDisposing;
		}
		#endregion

		#region Disposable


		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// _comObj is cleared after the first dispose, so a second Dispose does nothing and
				// AxInstance then returns null.
				if (_comObj != null)
				{
					if (_isNeedReleaseWhenDispose)
					{
						ComUtil.ReleaseComObject(_comObj);
					}
					_comObj = null;
				}
			}
		}
      
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion
	}
}
