/*
 * Wraps an "anchor" XML element whose appId, service and paramKey children identify a target in
 * another application. The parameters are kept as one string of "key:value" pairs joined by ';'.
 * GetParamKey builds that string from a dictionary, lowercased and sorted by key, and GetParamList
 * parses it back into a case-insensitive dictionary. The ParamKey and ParamList setters both route
 * through GetParamKey, so any value written through them is stored in that normalized form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using JalsaLia.ExternalAccess.XmlAccessor;

namespace JalsaLia.ExternalAccess.Anchor
{
    public class ExternalAnchor : ElementAccessor
    {
        public const string Root_Element_Name = "anchor";

        private const string Child_Element_AppId = "appId";
        private const string Child_Element_Service = "service";
        private const string Child_Element_ParamKey = "paramKey";

        /// <summary>
        /// Separators used by both GetParamKey and GetParamList; a key or value containing either
        /// character does not survive a round trip.
        /// </summary>
        private const char Delimiter_Pair = ':';
        private const char Delimiter_End = ';';

        /// <summary>
        /// SyoruiAccessor uses the same name to find an embedded anchor element.
        /// </summary>
        public override string GetRootElementName()
        {
            return Root_Element_Name;
        }

        public ExternalAnchor()
        {
        }

        public ExternalAnchor(XElement element)
            : base(element)
        {
        }

        /// <summary>
        /// 外部アプリケーションへのAnchor生成
        /// </summary>
        /// <param name="appId">呼び出し対象アプリケーションのアプリケーションID</param>
        /// <param name="serviceName">呼び出し対象アプリケーションのサービス名</param>
        /// <param name="paramKey">キーを含む指示対象の情報</param>
        public ExternalAnchor(string appId, string serviceName, string paramKey)
        {
            // ParamKey goes through its normalizing setter, so the stored text can differ from the
            // argument: "B:2;a:1" is stored as "a:1;b:2". A null paramKey is stored as an empty
            // string.
            AppId = appId;
            ServiceName = serviceName;
            ParamKey = paramKey;
        }

        /// <summary>
        /// 外部アプリケーションへのAnchor生成
        /// </summary>
        /// <param name="appId">呼び出し対象アプリケーションのアプリケーションID</param>
        /// <param name="serviceName">呼び出し対象アプリケーションのサービス名</param>
        /// <param name="paramList">指示対象の情報</param>
        public ExternalAnchor(string appId, string serviceName, Dictionary<string, string> paramList)
        {
            // A null paramList throws ArgumentNullException from the dictionary copy in
            // GetParamKey.
            AppId = appId;
            ServiceName = serviceName;
            ParamList = paramList;
        }

        #region Propertyの定義
        /// <summary>
        /// 呼び出し対象アプリケーションのアプリケーションIDを取得または設定します。
        /// </summary>
        public string AppId
        {
            get { return GetElementStringValue(Child_Element_AppId); }
            set { SetElementValue(Child_Element_AppId, value); }
        }

        /// <summary>
        /// 呼び出し対象アプリケーションのサービス名を取得または設定します。
        /// </summary>
        public string ServiceName
        {
            get { return GetElementStringValue(Child_Element_Service); }
            set { SetElementValue(Child_Element_Service, value); }
        }

        /// <summary>
        /// キーを含む指示対象の情報を取得または設定します。
        /// </summary>
        public string ParamKey
        {
            get { return GetElementStringValue(Child_Element_ParamKey); }
            set
            {
                // Parsing and rebuilding drops segments that do not split into exactly two parts.
                // Keys that differ only in case keep the last value. The remaining pairs are
                // lowercased and sorted.
                Dictionary<string, string> list = GetParamList(value);
                string retStr = GetParamKey(list);
                SetElementValue(Child_Element_ParamKey, retStr);
            }
        }

        public Dictionary<string, string> ParamList
        {
            // Parsed again on every read into a new dictionary, so changing the returned
            // dictionary does not update the XML. Assign ParamKey instead, since this setter is
            // private.
            get { return GetParamList(ParamKey); }
            private set
            {
                string paramKey = GetParamKey(value);
                SetElementValue(Child_Element_ParamKey, paramKey);
            }
        }
        #endregion

        /// <summary>
        /// パラメータリストから抽出したキー
        /// </summary>
        /// <param name="paramList">パラメータリスト</param>
        /// <returns>パラメータリストを元に作成したキー(キー:値;キー:値・・・)</returns>
        public static string GetParamKey(Dictionary<string, string> paramList)
        {
            // 入力データを大文字小文字無視のDictionaryにコピー
            Dictionary<string, string> orgMap = new Dictionary<string, string>(paramList, StringComparer.CurrentCultureIgnoreCase);

            // 入力データをソート(sort)した状態で取得
            List<KeyValuePair<string, string>> list = GetSortedKeyList(orgMap);

            // KeyValuePairList要素を連結してキーを作成
            int count = 0;
            // Example: {"Zone":"East","id":"7"} sorts to id, Zone and yields "id:7;zone:east". An
            // empty dictionary yields an empty string. Input keys that differ only in case make
            // the case-insensitive copy above throw ArgumentException.
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> keyValue in list)
            {
                if (count == 0)
                {
                    sb.Append(keyValue.Key.ToLower()).Append(Delimiter_Pair).Append(keyValue.Value.ToLower());
                }
                else
                {
                    sb.Append(Delimiter_End).Append(keyValue.Key.ToLower()).Append(Delimiter_Pair).Append(keyValue.Value.ToLower());
                }
                count++;
            }
            return sb.ToString();

        }

        /// <summary>
        /// パラメータキー文字列から抽出したリスト
        /// </summary>
        /// <param name="paramKey">パラメータキー文字列</param>
        /// <returns>パラメータキーを元に作成したリスト</returns>
        public static Dictionary<string, string> GetParamList(string paramKey)
        {
            // 戻り値変数を宣言する
            Dictionary<string, string> retMap = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);

            // 入力データチェック
            if (string.IsNullOrEmpty(paramKey))
            {
                // Null or empty input gives an empty case-insensitive dictionary rather than null.
                return retMap;
            }

            // キーを分割処理
            string[] keys = paramKey.Split(new char[] { Delimiter_End }, StringSplitOptions.RemoveEmptyEntries);
            // Empty segments were dropped by the split, so "a:1;;b:2;" still yields two pairs.
            foreach(string key in keys)
            {
                // 分割した要素から、項目名と値を分離する
                string[] tmp = key.Split(new char[]{Delimiter_Pair});
                // "a" and "a:1:2" are skipped, while ":1" is kept with an empty key.
                if (tmp.Count() == 2)
                {
                    // A later key matching an earlier one, ignoring case, overwrites it instead of
                    // throwing.
                    retMap[tmp[0]] = tmp[1];
                }
            }

            return retMap;
        }

        /// <summary>
        /// Dictionary enumeration order is not defined, so sorting with the culture-sensitive
        /// CompareTo gives the key a stable order.
        /// </summary>
        private static List<KeyValuePair<string, string>> GetSortedKeyList(Dictionary<string, string> paramList)
        {
            List<KeyValuePair<string, string>> list = new List<KeyValuePair<string,string>>(paramList);
            list.Sort((kvp1,kvp2)=>kvp1.Key.CompareTo(kvp2.Key));

            return list;
        }
    }
}
