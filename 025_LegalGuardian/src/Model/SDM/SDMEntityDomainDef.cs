/*
 * Immutable pair of a domain name and the Type of the domain class it describes.
 */
using System;

namespace Legal.Guardian.Model.SDM
{
    /// <summary>
    /// ISDMEntityDommainの定義の内容
    /// </summary>
    public class SDMEntityDomainDef : ISDMEntityDomainDef
    {
        string name;
        Type entityDomainType;

        public SDMEntityDomainDef(string name, Type entityDomainType)
        {
            // Both arguments are required: a null or empty name or a null type throws
            // ArgumentNullException, and the name is checked first.
            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            this.name = name;
            if (entityDomainType == null)
            {
                throw new ArgumentNullException("entityDomainType");
            }
            this.entityDomainType = entityDomainType;
        }

        /// <summary>
        /// 名前
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// 対応するISDMEntityDomainを継承したクラスのType
        /// </summary>
        public Type EntityDomainType
        {
            get { return entityDomainType; }
        }
    }
}
