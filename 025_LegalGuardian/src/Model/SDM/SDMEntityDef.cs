/*
 * Immutable description of an entity kind: its name, the Type that implements it and the
 * definition of its property set.
 */
using System;

namespace Legal.Guardian.Model.SDM
{
    public class SDMEntityDef : ISDMEntityDef
    {
        string name;
        Type entityType;
        ISDMPropertySetDef propertySetDef;

        /// <summary>
        /// Entity kinds created without a property set definition share
        /// EmptyPropertySet.EmptyPropertySetDef.
        /// </summary>
        public SDMEntityDef(string name, Type entityType)
            : this(name, entityType, EmptyPropertySet.EmptyPropertySetDef)
        {
        }
        public SDMEntityDef(string name, Type entityType, ISDMPropertySetDef propertySetDef)
        {
            // An empty name is rejected with ArgumentNullException just like a null one. The
            // arguments are checked in order, so the first invalid one is named in the exception.
            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            this.name = name;
            if (entityType == null)
            {
                throw new ArgumentNullException("entityType");
            }
            this.entityType = entityType;
            if (propertySetDef == null)
            {
                throw new ArgumentNullException("propertySetDef");
            }
            this.propertySetDef = propertySetDef;
        }

        /// <summary>
        /// このKindの名前
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// このKindに対応する方の型
        /// </summary>
        public Type EntityType
        {
            get { return entityType; }
        }

        /// <summary>
        /// このEntityに定義するPropertySetの型定義
        /// </summary>
        public ISDMPropertySetDef PropertySetDef
        {
            get { return propertySetDef; }
        }
    }
}
