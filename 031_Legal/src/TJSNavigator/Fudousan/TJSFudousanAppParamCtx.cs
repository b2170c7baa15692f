/*
 * Holds the Fudousan navigator's run options and window position and copies them as strings to and
 * from a TJSAppParams name/value store. ImportFrom reads every key and keeps the current field
 * value when a key is missing, empty or fails to parse. So an import into a fresh instance leaves
 * StopStart and StopNext true and the rest false or zero. ExportTo writes all eleven keys, and
 * MakeAppParams wraps ExportTo around a new store.
 */
using JalsaLia.UI.Core.Util;
using Legal.ToukiJouhouService.DataModel;

namespace Legal.TJSNavigator.Fudousan
{
    /// <summary>
    /// 不動産　アプリケーションパラメータコンテキストです
    /// </summary>
    public class TJSFudousanAppParamCtx
    {
        #region param tags

        /// <summary>
        /// These are the key names in the parameter store. Renaming one makes values saved under
        /// the old name unreadable, and ImportFrom then falls back to the current field value.
        /// </summary>
        private const string TN_StopStart = "StopStart";
        private const string TN_StopNext = "StopNext";
        private const string TN_LastSeikyuu = "LastSeikyuu";
        private const string TN_NaviExecuted = "NaviExecuted";
        private const string TN_AutoNavigate = "AutoNavigate";
        private const string TN_RunFenrobexNavi = "RunFenrobexNavi";

        private const string TN_PosLeft = "PosLeft";
        private const string TN_PosTop = "PosTop";
        private const string TN_PosRight = "PosRight";
        private const string TN_PosBottom = "PosBottom";
        private const string TN_Handle = "Handle";

        #endregion
        /// <summary>
        /// 取り込みプロセスの開始時に停止する
        /// </summary>
        bool _stopStart = true;
        /// <summary>
        /// 取り込みプロセスの終了時に停止する
        /// </summary>
        bool _stopNext = true;
        bool _lastSeikyuu = false;
        bool _naviExecuted = false;
        bool _autoNavi = false;
        bool _runFenrobexNavi = false;
        /// <summary>
        /// Window edges are stored as the caller gives them. Nothing here checks that Left is below
        /// Right or Top below Bottom.
        /// </summary>
        double _posLeft;
        double _posTop;
        double _posRight;
        double _posBottom;
        long _handle;
        public void ImportFrom(TJSAppParams sessionParams)
        {
            // A null store is ignored, and every field keeps its value.
            if (sessionParams != null)
            {
                // Each field is passed as its own default, so a bad or absent value keeps what the
                // instance holds. For example, a missing StopStart on a new instance stays true.
                _stopStart = GetBoolValue(sessionParams, TN_StopStart, _stopStart);
                _stopNext = GetBoolValue(sessionParams, TN_StopNext, _stopNext);
                _lastSeikyuu = GetBoolValue(sessionParams, TN_LastSeikyuu, _lastSeikyuu);
                _autoNavi = GetBoolValue(sessionParams, TN_AutoNavigate, _autoNavi);
                _runFenrobexNavi = GetBoolValue(sessionParams, TN_RunFenrobexNavi, _runFenrobexNavi);
                _naviExecuted = GetBoolValue(sessionParams, TN_NaviExecuted, _naviExecuted);
                _posLeft = GetDoubleValue(sessionParams, TN_PosLeft, _posLeft);
                _posTop = GetDoubleValue(sessionParams, TN_PosTop, _posTop);
                _posRight = GetDoubleValue(sessionParams, TN_PosRight, _posRight);
                _posBottom = GetDoubleValue(sessionParams, TN_PosBottom, _posBottom);
                _handle = GetLongValue(sessionParams, TN_Handle, _handle);
            }
        }
        /// <summary>
        /// Only these eleven keys are written. This method touches nothing else in the store.
        /// </summary>
        public void ExportTo(TJSAppParams sessionParams)
        {
            if (sessionParams != null)
            {
                // bool.ToString gives "True" or "False", which GetBoolValue reads back with
                // bool.Parse.
                SetBoolValue(sessionParams, TN_StopStart, _stopStart);
                SetBoolValue(sessionParams, TN_StopNext, _stopNext);
                SetBoolValue(sessionParams, TN_LastSeikyuu, _lastSeikyuu);
                SetBoolValue(sessionParams, TN_AutoNavigate, _autoNavi);
                SetBoolValue(sessionParams, TN_RunFenrobexNavi, _runFenrobexNavi);
                SetBoolValue(sessionParams, TN_NaviExecuted, _naviExecuted);
                SetDoubleValue(sessionParams, TN_PosLeft, _posLeft);
                SetDoubleValue(sessionParams, TN_PosTop, _posTop);
                SetDoubleValue(sessionParams, TN_PosRight, _posRight);
                SetDoubleValue(sessionParams, TN_PosBottom, _posBottom);
                SetLongValue(sessionParams, TN_Handle, _handle);
            }
        }
        /// <summary>
        /// Returns a new store holding only the values this instance exports, for callers that need
        /// the settings apart from any existing store.
        /// </summary>
        public TJSAppParams MakeAppParams()
        {
            TJSAppParams cp = new TJSAppParams();
            this.ExportTo(cp);
            return cp;
        }

        private bool GetBoolValue(TJSAppParams pms, string name, bool defaultValue)
        {
            // Any exception from the lookup or the parse is swallowed. So a value such as "yes"
            // returns defaultValue instead of stopping the rest of the import.
            try
            {
                string val = pms.GetValue(name);
                if (!string.IsNullOrEmpty(val))
                { return bool.Parse(val); }
            }
            catch { }
            return defaultValue;
        }
        private void SetBoolValue(TJSAppParams pms, string name, bool value)
        {
            pms.SetValue(name, value.ToString());
        }
        private double GetDoubleValue(TJSAppParams pms, string name, double defaultValue)
        {
            try
            {
                string val = pms.GetValue(name);
                // Null or empty counts as absent. double.Parse uses the current culture, like the
                // double.ToString call in SetDoubleValue.
                if (!string.IsNullOrEmpty(val))
                { return double.Parse(val); }
            }
            catch { }
            return defaultValue;
        }
        private void SetDoubleValue(TJSAppParams pms, string name, double value)
        {
            // No format or culture is given, so the text follows the current culture's number
            // format.
            pms.SetValue(name, value.ToString());
        }
        private long GetLongValue(TJSAppParams pms, string name, long defaultValue)
        {
            try
            {
                string val = pms.GetValue(name);
                // A number outside the long range makes long.Parse throw, which is caught and
                // yields defaultValue.
                if (!string.IsNullOrEmpty(val))
                { return long.Parse(val); }
            }
            catch { }
            return defaultValue;
        }
        private void SetLongValue(TJSAppParams pms, string name, long value)
        {
            pms.SetValue(name, value.ToString());
        }
        /// <summary>
        /// 取り込みプロセスの開始時に停止する
        /// </summary>
        public bool StopStart
        {
            get { return _stopStart; }
            set { _stopStart = value; }
        }        
        /// <summary>
        /// 取り込みプロセスの終了時に停止する
        /// </summary>
        public bool StopNext
        {
            get { return _stopNext; }
            set { _stopNext = value; }
        }
        /// <summary>
        /// 最後の請求かどうか
        /// </summary>
        public bool LastSeikyuu
        {
            get { return _lastSeikyuu; }
            set { _lastSeikyuu = value; }
        }
        /// <summary>
        /// 原本鑑定PDF作成のナビゲーターが実行済みかどうか
        /// </summary>
        public bool NaviExecuted
        {
            get { return _naviExecuted; }
            set { _naviExecuted = value; }
        }
        /// <summary>
        /// 原本鑑定PDF作成のナビゲーターを自動実行する
        /// </summary>
        public bool AutoNavigate
        {
            get { return _autoNavi; }
            set { _autoNavi = value; }
        }
        /// <summary>
        /// 登記ネット不動産登記情報取得ナビを起動するか？
        /// </summary>
        public bool RunFenrobexNavi
        {
            get { return _runFenrobexNavi; }
            set { _runFenrobexNavi = value; }
        }
        /// <summary>
        /// ウインドウの位置（Left）
        /// </summary>
        public double PosLeft
        {
            get { return _posLeft; }
            set { _posLeft = value; }
        }
        /// <summary>
        /// ウインドウの位置（Top）
        /// </summary>
        public double PosTop
        {
            get { return _posTop; }
            set { _posTop = value; }
        }
        /// <summary>
        /// ウインドウの位置（Right）
        /// </summary>
        public double PosRight
        {
            get { return _posRight; }
            set { _posRight = value; }
        }
        /// <summary>
        /// ウインドウの位置（Bottom）
        /// </summary>
        public double PosBottom
        {
            get { return _posBottom; }
            set { _posBottom = value; }
        }
        /// <summary>
        /// Interopのハンドルを取得する。
        /// </summary>
        public long Handle
        {
            get { return _handle; }
            set { _handle = value; }
        }
    }//class

}
