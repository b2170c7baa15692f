/*
 * Provides a base for property sets that carry a mandatory Version value. It supplies the shared
 * item definition that subclasses merge into their own definitions, plus version comparisons
 * between resources. Both comparisons treat a null other resource as a win for this one: it counts
 * as newer and as equal.
 */
using System;

namespace Legal.Guardian.Model.SDM
{
	/// <summary>
	/// バージョン付きリソース値、VersionのProperty値を持つPropertySetの共通実装。
	/// </summary>
	/// <remarks>
	/// 以下の引数でインスタンス化してPropertyDefinitionを作成してください。
	/// <example>
	/// <code>
	/// public MyCubesResourceValue() : base(MyCubesResourceValuePropertySetDef) {}
	/// </code>
	/// </example>
	/// </remarks>
	public abstract class VersionableResourceValue : SDMPropertySet, IVersionableResource {

        /// <summary>
        /// バージョン付きリソース共通のProperty定義
        /// </summary>
        public static ISDMPropertyDef VersionPropertyDef = new SDMPropertyDef("Version", typeof(SDMVersionValue));

        /// <summary>
        /// バージョン付きリソース共通のPropertySetItem定義
        /// </summary>
        /// <remarks>
	    /// バージョン付きリソース共通のフィールドを保持したリストを作る。
	    /// VersionResourceValue継承クラスのPropertyDef作成時に使う。
	    /// </remarks>
        protected static SDMPropertySetItemDef[] CreateVersionableResourceValueItemDefs() {
            // A new array is built on each call, so one subclass merging it into its definition
            // does not share the array with another.
            SDMPropertySetItemDef[] defs = new SDMPropertySetItemDef[] {
				new SDMPropertySetItemDef(VersionPropertyDef) { IsMandatory = true },
			};
            return defs;
        }

        /// <summary>
        /// 共通PropertyDefを必要としているのでコンストラクタは保護。
        /// </summary>
        protected VersionableResourceValue(ISDMPropertySetDef propSetDef)
            : base(propSetDef) {
        }

        /// <summary>
        /// バージョンを文字列で返す
        /// </summary>
        public override string ToString() {
            // Only the version is printed, so two resources with the same version produce the same
            // string.
            return SDMValueUtil.ConvertToString(this.Version);
        }
        
        /// <summary>
        /// バージョン情報
        /// </summary>
        public SDMVersionValue Version {
            get { return (SDMVersionValue)(GetPropertyValue(VersionPropertyDef)); }
            set { SetPropertyValue(VersionPropertyDef, value); }
        }

        //--------IVersionableResource実装

        /// <summary>
        ///  自分のバージョンが他より新しいかを調べる。
        /// </summary>
        public bool IsNewVersion(IVersionableResource other) {
            //相手がいないなら自分の勝利。
            if (other == null) {
                return true;
            }

            // A CompareTo result of 1 returns true; 0 or -1 returns false, so an equal version is
            // not newer.
            int diff = this.Version.CompareTo(other.Version);
            if (diff > 0) {
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// バージョンが同じか
        /// </summary>
        /// <remarks>
        /// 相手がいない場合は同じとみなす
        /// </remarks>
        public bool IsEqualVersion(IVersionableResource other) {
            if (other == null) {
                return true;
            }
            // Equality is delegated entirely to the version value's Equals.
            return (this.Version.Equals(other.Version));
        }
    }
}
