/*
 * Holds the state of one request and carries it through XML. ExternalizeTo writes each property as
 * a named child element, and InternalizeFrom reads the children back in any order through
 * ExternalizationUtil.ParseFrom, dispatching on the element name. TJSSeikyuuCtxCollection wraps a
 * list of these requests, writes each one under its own SeikyuuCtx element and rebuilds them in
 * document order. MakeClone copies a request and clones nested objects through their own
 * MakeClone.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using Legal.Util.Externalization;

namespace Legal.ToukiJouhouService.DataModel
{
    /// <summary>
    /// 請求ｘｍｌドキュメント外部化・内部化
    /// </summary>
    public class TJSSeikyuuCtx : IXStreamable
    {
        #region external/internalization

        /// <summary>
        /// ExternalizeTo and ParseFrom share these element names. Renaming one changes the file
        /// format, and files written with the old name will no longer fill that property.
        /// </summary>
        const string TN_SeikyuuID = "SeikyuuID";
        const string TN_State = "State";
        const string TN_WithSyoukaiBangou = "WithSyoukaiBangou";
        const string TN_ServiceKubun = "ServiceKubun";
        const string TN_UserAccount = "UserAccount";
        const string TN_FudousanJikou = "FudousanJikou";
        const string TN_KeyInfoBag = "KeyInfoBag";
        const string TN_ImportDataPath = "ImportDataPath";

        public void ExternalizeTo(IXExternalizeStreamElement target)
        {
            ExternalizationUtil.ExternalizeElement(target, TN_SeikyuuID, SeikyuuID);
            ExternalizationUtil.ExternalizeElement(target, TN_State, State);
            ExternalizationUtil.ExternalizeElement(target, TN_WithSyoukaiBangou, WithSyoukaiBangou);
            ExternalizationUtil.ExternalizeElement(target, TN_ServiceKubun, ServiceKubun);
            ExternalizationUtil.ExternalizeElement(target, TN_UserAccount, UserAccount);
            ExternalizationUtil.ExternalizeElement(target, TN_FudousanJikou, FudousanJikou);
            ExternalizationUtil.ExternalizeElement(target, TN_ImportDataPath, ImportDataPath);
            // Writes the backing field rather than the KeyInfoBag property, so a bag that was
            // never created stays null and the IXStreamable overload writes no element for it.
            ExternalizationUtil.ExternalizeElement(target, TN_KeyInfoBag, _keyInfoBag);
        }

        private void ParseFrom(IXInternalizeStreamElement es)
        {
            // Names are matched exactly and case-sensitively; a child element with any other name
            // is skipped, and the property it would have set keeps its current value.
            switch (es.ElementName)
            {
                case TN_SeikyuuID: this.SeikyuuID = es.ReadString(); break;
                // Missing or unparsable state text falls back to Miseikyuu, and an unparsable
                // service kind falls back to Unknown, instead of throwing.
                case TN_State: this.State = es.ReadFromEnumString(TJSSeikyuuCtxState.Miseikyuu); break;
                case TN_WithSyoukaiBangou: this.WithSyoukaiBangou = es.ReadBool(); break;
                case TN_ServiceKubun: this.ServiceKubun = es.ReadFromEnumString(TJSServiceKubun.Unknown); break;
                case TN_UserAccount:
                    // A new nested object is created before each read, so a repeated element
                    // replaces the earlier object rather than merging into it.
                    this.UserAccount = new TJSUserAccount(); 
                    UserAccount.InternalizeFrom(es); 
                    break;

                case TN_FudousanJikou:
                    this.FudousanJikou = new TJSFudousanSeikyuuJikou(); 
                    FudousanJikou.InternalizeFrom(es); 
                    break;

                case TN_ImportDataPath: this.ImportDataPath = es.ReadString(); break;
                case TN_KeyInfoBag: this._keyInfoBag = new TJSKeyInfoBag(); this._keyInfoBag.InternalizeFrom(es); break;
            }
        }

        public void InternalizeFrom(IXInternalizeStreamElement source)
        {
            ExternalizationUtil.ParseFrom(source, ParseFrom);
        }
        #endregion

        #region フィールドとプロパティ
        /// <summary>
        /// 請求ID
        /// </summary>
        public string SeikyuuID
        { get; set; }

        private TJSSeikyuuCtxState _state;
        /// <summary>
        /// 状態
        /// </summary>
        public TJSSeikyuuCtxState State
        {
            get { return _state; }
            set { _state = value; }
        }

        private TJSKeyInfoBag _keyInfoBag = null;
        /// <summary>
        /// 商品型番aka service code（とそのパラメータ）
        /// </summary>
        public TJSKeyInfoBag KeyInfoBag
        {
            get 
            { 
                // The getter creates an empty bag on first read, so the property never returns
                // null and callers can fill it directly.
                if ( this._keyInfoBag == null ){ this._keyInfoBag = new TJSKeyInfoBag(); }
                return this._keyInfoBag; 
            }
        }

        /// <summary>
        /// ユーザーアカウントaka login
        /// </summary>
        public TJSUserAccount UserAccount
        { get; set; }

        private bool _withSyoukaiBangou = false;
        /// <summary>
        /// 照会番号をともなう申出がオンラインで行われる予定か？
        /// </summary>
        public bool WithSyoukaiBangou
        {
            get { return this._withSyoukaiBangou; }
            set { this._withSyoukaiBangou = value; }
        }

        private TJSServiceKubun _srvKubun;
        /// <summary>
        /// サービス区分
        /// </summary>
        public TJSServiceKubun ServiceKubun
        {
            get { return this._srvKubun; }
            set { this._srvKubun = value; }
        }

        /// <summary>
        /// 不動産事項資料請求時の詳細。商品に基づかず保持することにしたので保持
        /// </summary>
        public TJSFudousanSeikyuuJikou FudousanJikou
        { get; set; }

        /// <summary>
        /// インポートする請求データファイルのパス
        /// </summary>
        public string ImportDataPath
        { get; set; }

        public bool CanAutoNavigationType()
        {
            // Returns true only for the service kind WebFudousanShoumei_MitakuKiChizu when
            // real-estate details are present; any other kind, or a null FudousanJikou, gives
            // false.
            if ( _srvKubun == TJSServiceKubun.WebFudousanShoumei_MitakuKiChizu &&
                this.FudousanJikou != null )
            {
                return true;
            }
            
            return false;
        }

        #endregion

        #region MakeClone

        /// <summary>
        /// 請求クローン状態を作る
        /// </summary>
        /// <returns>クローン</returns>
        public TJSSeikyuuCtx MakeClone()
        {
            TJSSeikyuuCtx c = new TJSSeikyuuCtx();
            if (this.SeikyuuID != null)
            {
                // A string's ToString returns that same string, so the clone shares the text, as
                // ImportDataPath does below; a null ID leaves the clone's ID null.
                c.SeikyuuID = this.SeikyuuID.ToString();
            }
            c._state = this._state;
            c._withSyoukaiBangou = this._withSyoukaiBangou;
            if (this.UserAccount == null)
            {
                c.UserAccount = null;
            }
            else
            {
                c.UserAccount = this.UserAccount.MakeClone();
            }

            c.ServiceKubun = this.ServiceKubun;

            if (this.FudousanJikou == null)
            {
                c.FudousanJikou = null;
            }
            else
            {
                c.FudousanJikou = this.FudousanJikou.MakeClone();
            }

            // Copies the field rather than reading the property, so cloning does not create a bag;
            // a null bag stays null in the clone until KeyInfoBag is first read.
            if ( this._keyInfoBag == null )
            {
                c._keyInfoBag = null;
            }
            else
            {
                c._keyInfoBag = this._keyInfoBag.MakeClone();
            }
            c.ImportDataPath = this.ImportDataPath;
            return c;
        }
        #endregion
    }

    /// <summary>
    /// 請求中情報の外部化可能要素
    /// </summary>
    public class TJSSeikyuuCtxCollection : List<TJSSeikyuuCtx>, IXStreamable
    {
        /// <summary>
        /// Each request in the list is written and read under one child element with this name.
        /// </summary>
        public const string TN_SeikyuuCtx = "SeikyuuCtx";

        #region externalize/internalize

        public void ExternalizeTo(IXExternalizeStreamElement target)
        {
            foreach (TJSSeikyuuCtx ctx in this)
            {
                using ( IXExternalizeStreamElement ctxElem = target.CreateElement(TN_SeikyuuCtx) )
                {
                    ctx.ExternalizeTo(ctxElem);
                }
            }
        }

        private void ParseFrom(IXInternalizeStreamElement es)
        {
            // The name is compared case-insensitively here, unlike the property names inside
            // TJSSeikyuuCtx, and child elements with other names are ignored.
            if (es.ElementName.Equals(TN_SeikyuuCtx, StringComparison.OrdinalIgnoreCase))
            {
                TJSSeikyuuCtx ctx = new TJSSeikyuuCtx();
                ctx.InternalizeFrom(es);
                // Items are appended to whatever the list already holds, because InternalizeFrom
                // does not clear the list first.
                this.Add(ctx);
            }
        }

        public void InternalizeFrom(IXInternalizeStreamElement source)
        {
            ExternalizationUtil.ParseFrom(source, ParseFrom);
        }
        #endregion

    	
    }

}
