/*
 * Fetches the owner's information from the web service through an XML accessor, and has helpers
 * that read or write an owner XML file at _cachedFilePath.
 */
using System;
using System.Xml;

using JalsaLia.Util;
using JalsaLia.Util.Xml;
using JalsaLia.Model;
using JalsaLia.DataAccess;
using JalsaLia.Model.UserAccount;
using JalsaLia.Model.Calendar;
using JalsaLia.Sync.Http;
using JalsaLia.Sync.Account;
using JalsaLia.Sync.Calendar;

namespace JalsaLia.Sync.Account {
    public class LcOwnerReferrer {
        private INextXmlAccessor _accessor;
        private string _cachedFilePath = String.Empty;

        public LcOwnerReferrer() {
            _accessor = WebClientUtility.getXmlAccessor();
        }

        /// <summary>
        /// Owner情報取得
        /// </summary>
        public IOwner GetOwnerInfo() {
            // Returns null without any request when WebClientUtility.AuthenticateReady reports
            // false.
            IOwner objOwner = null;
            if (WebClientUtility.AuthenticateReady()) {
                objOwner = retrieveWebInfo();
            }
            return objOwner;
        }

        // Owner情報をネットから取得します。
        private IOwner retrieveWebInfo() {
            // Posts to download/owner with no body and builds the owner from the reply document.
            XmlDocument xdSrc = _accessor.Post("download/owner", null);
            IOwner retval = Owner.FromXmlDocument(xdSrc);
            return retval;
        }

        /// <summary>
        /// ローカルに保存されているOwner情報継続処理
        /// </summary>
        /// <returns>Owner情報</returns>
        private IOwner loadCachedInfo() {
            IOwner retval = Owner.LoadXmlDocument(_cachedFilePath);
            return retval;
        }

        /// <summary>
        /// Owner情報をローカルに保存する
        /// </summary>
        /// <param name="owner">Owner情報</param>
        private bool saveCache(IOwner owner) {
            // A null owner is rejected before any file is written.
            if (owner == null) {
                throw new ArgumentNullException("IOwner owner");
            }
            bool retval = Owner.SaveXmlDocument(owner, _cachedFilePath);
            return retval;
        }
    }
}
