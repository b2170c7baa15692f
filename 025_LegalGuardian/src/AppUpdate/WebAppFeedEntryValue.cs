/*
 * Defines the SDM model of the web app feed XML. WebAppFeedValue holds an Entries list, the list
 * holds elements named Entry, and each entry pairs an Id with a Url. Each class builds a static
 * definition of its properties or items and passes it to its base constructor, and the typed
 * properties read and write through those definitions. WebAppFeed fills a WebAppFeedValue from XML
 * and looks up URLs through GetEntry.
 */
using System;
using Legal.Guardian.Model.SDM;
using Legal.Guardian.Model.ObjectBind;
using JalsaLia.Util.Logging;
using Legal.Guardian.Model.Externalization;

namespace Legal.Guardian.AppUpdate {
    //
    // 通知フィードに定義しているRootElementの仕様にしたがって定義する。
    // Externalize時の要素名指定や定義必須の有無はXサーバ側検査に包含しているため
    // （それでも不十分・・）、要素の定義順序設定くらいの記述となっている。
    #region WebAppFeedEntryValue
    internal class WebAppFeedEntryValue : SDMPropertySet, IWebAppFeedEntry {

        #region static SDMPropertyDef定義    
        public static ISDMPropertyDef IdPropertyDef = new SDMPropertyDef("Id", typeof(SDMStringValue));
        public static ISDMPropertyDef UrlPropertyDef = new SDMPropertyDef("Url", typeof(SDMStringValue));

        /// <summary>
        /// このSDMの構成定義。
        /// </summary>
        public static ISDMPropertySetDef WebAppFeedEntryValuePropertySetDef
            = new SDMPropertySetDef(typeof(WebAppFeedEntryValue),
                    new SDMPropertySetItemDef[]{
                        new SDMPropertySetItemDef(IdPropertyDef) { IsMandatory=true},
                        new SDMPropertySetItemDef(UrlPropertyDef) { IsMandatory=true}
                    }
                );
        #endregion

        public WebAppFeedEntryValue()
            : base(WebAppFeedEntryValuePropertySetDef) {
        }

        /// <summary>
        /// Returns the Id as text, converted by SDMValueUtil.ConvertToString.
        /// </summary>
        public override String ToString() {
            return SDMValueUtil.ConvertToString(this.Id);
        }

        public SDMStringValue Id {
            // The cast relies on the value stored under IdPropertyDef being an SDMStringValue, the
            // type that definition declares.
            get { return (SDMStringValue)this.GetPropertyValue(IdPropertyDef); }
            set { this.SetPropertyValue(IdPropertyDef, value); }
        }

        public SDMStringValue Url {
            get { return (SDMStringValue)this.GetPropertyValue(UrlPropertyDef); }
            set { this.SetPropertyValue(UrlPropertyDef, value); }
        }
    }
    #endregion

    #region WebAppFeedEntryValueList
    internal class WebAppFeedEntryValueList : SDMValueList<WebAppFeedEntryValue> {

        #region static SDMPropertyDef定義    
        /// <summary>
        /// Item elements in the XML are named Entry, and each one becomes a WebAppFeedEntryValue.
        /// </summary>
        private static ISDMValueListDef WebAppFeedEntryValueListDef
            = new SDMValueListDef(typeof(WebAppFeedEntryValueList),
                                        new SDMValueListItemDef("Entry", typeof(WebAppFeedEntryValue)));
        #endregion

        public WebAppFeedEntryValueList()
            : base(WebAppFeedEntryValueListDef) {
        }

        /// <summary>
        /// Searches in list order, so with duplicate ids the first entry wins; a null or empty id
        /// returns null without scanning.
        /// </summary>
        public IWebAppFeedEntry GetEntry(String id) {
            if (!String.IsNullOrEmpty(id)) {                
                foreach (WebAppFeedEntryValue ent in this) {
                    // The comparison is ordinal and ignores case, so "kitbaseuri" finds an entry
                    // whose Id is KitBaseUri.
                    if (id.Equals(ent.Id.StringValue, StringComparison.OrdinalIgnoreCase)) {
                        return ent;
                    }
                }
            }
            return null;
        }

    }
    #endregion

    #region WebAppFeedValue
    internal class WebAppFeedValue : SDMPropertySet, IWebAppFeed {

        #region static SDMPropertyDef定義    
        public static ISDMPropertyDef EntiriesPropertyDef = new SDMPropertyDef("Entries", typeof(WebAppFeedEntryValueList));

        /// <summary>
        /// このSDMの構成定義。
        /// </summary>
        public static ISDMPropertySetDef WebAppFeedValuePropertySetDef
            = new SDMPropertySetDef(typeof(WebAppFeedValue),
                    new SDMPropertySetItemDef[]{
                        new SDMPropertySetItemDef(EntiriesPropertyDef) { IsMandatory=true}
                    }
                );
        #endregion

        public WebAppFeedValue()
            : base(WebAppFeedValuePropertySetDef) {
        }

        /// <summary>
        /// The cast expects the value under EntiriesPropertyDef to be a WebAppFeedEntryValueList,
        /// the type that definition declares.
        /// </summary>
        public WebAppFeedEntryValueList Entries {
            get { return (WebAppFeedEntryValueList)this.GetPropertyValue(EntiriesPropertyDef); }
            set { this.SetPropertyValue(EntiriesPropertyDef, value); }
        }

    }
    #endregion
}
