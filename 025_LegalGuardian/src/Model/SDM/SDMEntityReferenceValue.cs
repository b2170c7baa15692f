/*
 * Stores a reference to an SDM entity as one string made of the domain name, the domain ID and the
 * entity ID joined by colons, which MakePath builds from a live entity. The DomainName, DomainId
 * and EntityId properties recover the parts by splitting that string afresh through ParsedEntity
 * on every read, so they always reflect the current string value. Clone goes through the copy
 * constructor of the string base.
 */
using System;

using Legal.Guardian.Model.Externalization;

namespace Legal.Guardian.Model.SDM
{
    /// <summary>
    /// ＳＤＭのエンティティのリンク値定義（エンティティへのＩＤ参照値クラス）
    /// </summary>
    public class SDMEntityReferenceValue : SDMStringValueBase
    {
        /// <summary>
        /// 基本コンストラクタ
        /// </summary>
        public SDMEntityReferenceValue()
        {
        }

        /// <summary>
        /// 適切なコンストラクタ
        /// </summary>
        public SDMEntityReferenceValue(SDMEntityReferenceValue entityRefValue)
            : base( entityRefValue )
        {
        }

        /// <summary>
        /// 適切なコンストラクタ
        /// </summary>
        public SDMEntityReferenceValue(ISDMEntity entity)
        {
            if (entity == null)
            {
                // Checked first because MakePath dereferences the entity's owner domain and its
                // ID.
                throw new System.ArgumentNullException("entity");
            }
            base.StringValue = MakePath(entity);
        }

        /// <summary>
        /// Cloneメソッド
        /// </summary>
        public override object Clone()
        {
            return new SDMEntityReferenceValue( this );
        }

        #region SDMStringValue
        /// <summary>
        /// ドメイン名（エンティティドメイン種類ＩＤを示すドメインＩＤ参照値に依る）
        /// </summary>
        public string DomainName
        {
            // Each of the three properties builds a new ParsedEntity, so reading all three parses
            // the string three times.
            get { return new ParsedEntity(base.StringValue).DomainName; }
        }

        /// <summary>
        /// ドメインＩＤ
        /// </summary>
        public string DomainId
        {
            get
            {
                return new ParsedEntity(base.StringValue).DomainId;
            }
        }

        /// <summary>
        /// エンティティＩＤ
        /// </summary>
        public string EntityId
        {
            get
            {
                return new ParsedEntity(base.StringValue).EntityId;
            }
        }
        #endregion

        /// <summary>
        /// SDM用フルパスを生成
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        private static string MakePath(ISDMEntity entity)
        {
            // The three parts are joined with ':' in the order ParsedEntity reads them back; a
            // part that itself contains ':' shifts the parsed fields.
            return string.Format("{0}:{1}:{2}",
                entity.OwnerEntityDomain.EntityDomainDef.Name,
                entity.OwnerEntityDomain.EntityDomainID,
                entity.EntityID);
        }

        /// <summary>
        /// Externalで使われているため、廃止しないこと。
        /// Guid形式ではないため、注意して欲しい。
        /// ※元々 ns:domainId:entityId となっている
        /// </summary>
        private class ParsedEntity
        {
            /// <summary>
            /// 分割に利用する文字
            /// </summary>
            private static readonly char[] separator = new char[] { ':' };

            /// <summary>
            /// ドメイン名
            /// </summary>
            public string DomainName
            {
                get { return this._domainName; }
            }
            /// <summary>
            /// ドメインＩＤ
            /// </summary>
            public string DomainId
            {
                get { return this._domainId; }
            }
            /// <summary>
            /// エンティティＩＤ
            /// </summary>
            public string EntityId
            {
                get { return this._entityId; }
            }

            private string _domainName = string.Empty;
            private string _domainId = string.Empty;
            private string _entityId = string.Empty;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="value"></param>
            public ParsedEntity(string value)
            {
                // Null or empty text leaves all three parts as empty strings, never null.
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }
                // Parts are filled in order for as many segments as exist, so "a:b" gives domain
                // name "a", domain ID "b" and an empty entity ID; segments past the third are
                // ignored.
                string[] strArray = value.Split(separator);
                if ((strArray != null) && (strArray.Length > 0))
                {
                    this._domainName = strArray[0];
                    if (strArray.Length > 1)
                    {
                        this._domainId = strArray[1];
                        if (strArray.Length > 2)
                        {
                            this._entityId = strArray[2];
                        }
                    }
                }
            }
        }
    }
}
