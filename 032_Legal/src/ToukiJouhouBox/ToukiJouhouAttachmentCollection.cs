/*
 * Holds the attachments of one material, which is also passed to every attachment it creates or
 * loads. CreateNewAttachment only builds an attachment; the caller must later call Add, which
 * ignores null and an instance already held. Saving writes one Attachment element per item in list
 * order. Loading appends a new attachment for each Attachment element and does not clear the list
 * first.
 */
using System;
using System.Collections.Generic;
using Legal.Util.Externalization;


namespace Legal.ToukiJouhouBox
{
    /// <summary>
    /// TJSデータアイテム中に記録されている添付ファイルのコレクションを表現する。
    /// </summary>
    public class ToukiJouhouAttachmentCollection : IEnumerable<ToukiJouhouAttachment>, IXStreamable
    {
        private const string TN_Attachment = "Attachment";

        private ToukiJouhouMaterial _material;
        /// <summary>
        /// Order is insertion order; serialization and enumeration both follow it.
        /// </summary>
        private List<ToukiJouhouAttachment> _items = new List<ToukiJouhouAttachment>();

        /// <summary>
        /// ToukiJouhouAttachmentCollectionのコンストラクタ
        /// </summary>
        /// <param name="material">当該TJSデータアイテム</param>
        public ToukiJouhouAttachmentCollection(ToukiJouhouMaterial material)
        {
            _material = material;
        }

        /// <summary>
        /// 指定されたFileIDを持つToukiJouhouAttachmentオブジェクトを取得する
        /// </summary>
        /// <param name="fileId">所定のFileID</param>
        /// <returns>ToukiJouhouAttachmentオブジェクト</returns>
        public ToukiJouhouAttachment GetAttachmentByFileID(string fileId)
        {
            // A linear search that returns the first match, compared ignoring case. It returns
            // null when nothing matches, including when fileId is null or empty.
            foreach (ToukiJouhouAttachment attachment in _items) {
                if (attachment.IsMatchFileID(fileId)) {
                    return attachment;
                }
            }

            return null;
        }

        /// <summary>
        /// 新規にToukiJouhouAttachmentを生成する
        /// </summary>
        /// <returns>あたらしいToukiJouhouAttachmentオブジェクト</returns>
        public ToukiJouhouAttachment CreateNewAttachment()
        {
            return new ToukiJouhouAttachment(_material);
        }

        /// <summary>
        /// 指定されたToukiJouhouAttachmentをコレクションに追加する。
        /// </summary>
        /// <param name="item">ToukiJouhouAttachment</param>
        public void Add(ToukiJouhouAttachment item)
        {
            if (item == null)
                return;

            // Contains uses the default equality, so only the same instance is rejected; a second
            // attachment with an equal FileID is still added.
            if (!_items.Contains(item)) {
                _items.Add(item);
            }
        }

        /// <summary>
        /// このオブジェクトを外化する
        /// </summary>
        /// <param name="target">出力先要素</param>
        public void ExternalizeTo(IXExternalizeStreamElement target)
        {
            foreach (ToukiJouhouAttachment att in _items) {
                // Each item gets its own child element, which the using block disposes once that
                // item's fields are written.
                using (IXExternalizeStreamElement se = target.CreateElement(TN_Attachment)) {
                    att.ExternalizeTo(se);
                }
            }
        }

        private void ParseFrom(IXInternalizeStreamElement es)
        {
            // Tag names are compared ignoring case, and other child elements are skipped. Items
            // read here bypass Add's duplicate check.
            if (es.ElementName.Equals(TN_Attachment, StringComparison.OrdinalIgnoreCase)) {
                ToukiJouhouAttachment att = new ToukiJouhouAttachment(_material);
                att.InternalizeFrom(es);

                _items.Add(att);
            }
        }

        /// <summary>
        /// このオブジェクトを内化する
        /// </summary>
        /// <param name="source">入力元要素</param>
        public void InternalizeFrom(IXInternalizeStreamElement source)
        {
            ExternalizationUtil.ParseFrom(source, new ExternalizationUtil.ParseFromCallback(ParseFrom));
        }

        #region IEnumerable<ToukiJouhouAttachment> メンバ

        /// <summary>
        /// 列挙子を取得する。
        /// </summary>
        /// <returns>列挙子</returns>
        public IEnumerator<ToukiJouhouAttachment> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        #endregion

        #region IEnumerable メンバ

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion
    }
}
