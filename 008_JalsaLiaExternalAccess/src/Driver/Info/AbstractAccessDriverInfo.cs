/*
 * Holds the settings needed to locate and load an external application's access driver, and
 * persists them as XML. isUsableInfo checks the common fields in a fixed order, including whether
 * the application folder and driver assembly exist on disk, before deferring to the CanUsable
 * hook. ToXml and FromXml fix the outer element and the class-type attribute, and each subclass
 * supplies its own child elements through ToXMLImpl and FromXMLImpl. Deriving from
 * MarshalByRefObject lets instances be used across application domain boundaries by reference
 * through a proxy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;

namespace JalsaLia.ExternalAccess.Driver.Info
{
    /// <summary>外部アクセスドライバー情報
    /// </summary>
    public abstract class AbstractAccessDriverInfo : MarshalByRefObject, IJalsaLiaAccessDriverInfo
    {

        /// <summary>種別属性Key
        /// </summary>
        public const string ClassTypeAttrName = "class-type";

        /// <summary>アプリケーションID
        /// </summary>
        public string AppId { get; set; }

        /// <summary>アプリケーションの名称
        /// </summary>
        public string AppTitle { get; set; }

        /// <summary>アプリケーションのバージョン
        /// </summary>
        public Version AppVersion { get; set; }

        /// <summary>データバージョン
        /// </summary>
        public Version DataVersion { get; set; }

        /// <summary>アプリケーションフォルダパス
        /// </summary>
        public string ApplicationFolderPath { get; set; }

        /// <summary>ドライバーのドメイン名
        /// </summary>
        public string DriverDomainName { get; set; }
        /// <summary>ドライバーアセンブリパス
        /// </summary>
        public string DriverAssemblyPath { get; set; }
        /// <summary>ドライバータイプ
        /// </summary>
        public string DriverType { get; set; }

        /// <summary>情報から読み込んだ情報から、情報を使用したドライバーを取得可能であることを判定する
        /// </summary>
        /// <returns></returns>
        public bool isUsableInfo()
        {
            // AppIdは空でないか?
            if (string.IsNullOrEmpty(this.AppId))
            {
                // The checks short-circuit: the first empty value or missing path returns false,
                // and CanUsable runs only when all of them pass.
                return false;
            }

            // ApplicationFolderPathは空でないか?
            if (string.IsNullOrEmpty(this.ApplicationFolderPath))
            {
                return false;
            }

            // ApplicationFolderPathディレクトリの存在確認
            if (!Directory.Exists(this.ApplicationFolderPath))
            {
                // Directory.Exists also returns false for a path that cannot be accessed, so an
                // unreadable folder counts as unusable.
                return false;
            }

            // DriverDomainNameは空でないか?
            if (string.IsNullOrEmpty(this.DriverDomainName))
            {
                // DriverDomainName and DriverType are only checked for being non-empty.
                return false;
            }

            // DriverAssemblyPathは空でないか?
            if (string.IsNullOrEmpty(this.DriverAssemblyPath))
            {
                return false;
            }

            // DriverAssemblyPathファイルの存在確認
            if (!File.Exists(this.DriverAssemblyPath))
            {
                return false;
            }

            // DriverTypeは空でないか?
            if (string.IsNullOrEmpty(this.DriverType))
            {
                return false;
            }

            // Subclasses override CanUsable to add their own conditions after the common ones.
            return this.CanUsable();
        }

        /// <summary>Xmlを出力する
        /// </summary>
        /// <returns></returns>
        public XElement ToXml()
        {
            // The class-type attribute records which subclass produced the XML. The children come
            // entirely from ToXMLImpl and are materialized into an array.
            XElement xe = new XElement("AccessDriverInfo",
                new XAttribute(AbstractAccessDriverInfo.ClassTypeAttrName, this.GetClassType()),
                this.ToXMLImpl().ToArray()
                );

            return xe;
        }

        /// <summary>Xmlから入力する
        /// </summary>
        /// <param name="element"></param>
        public void FromXml(XElement element)
        {
            // A null element leaves the properties unchanged. Otherwise only the child elements
            // are passed on, so the class-type attribute is not read back here.
            if (element != null)
            {
                FromXMLImpl(element.Elements());
            }
        }


        /// <summary>ドライバー情報のアプリケーションのドライバーを取得可能であることを判定します。
        /// </summary>
        /// <returns></returns>
        protected virtual bool CanUsable()
        {
            return true;
        }
        #region 専用
        /// <summary>ドライバーのクラスタイプを取得する
        /// </summary>
        /// <returns>ドライバーのクラスタイプ</returns>
        protected abstract string GetClassType();
        /// <summary>XMLをドライバー情報から出力
        /// </summary>
        /// <returns>XElementのレンジ</returns>
        protected abstract IEnumerable<XElement> ToXMLImpl();

        /// <summary>XMLからドライバー情報へ入力
        /// </summary>
        /// <param name="elements">XElementのレンジ</param>
        protected abstract void FromXMLImpl(IEnumerable<XElement> elements);
        #endregion

        #region 派生クラスでの定義
        /// <summary>アクセスドライバー情報で定義する構成情報ファイルのパスを返す。
        /// </summary>
        /// <returns></returns>
        public abstract string GetConfigurationFile();

        /// <summary>新規ドライバー情報が有効になったかを判定する
        /// </summary>
        public abstract bool IsExistNewDriver { get; }

        /// <summary>Reloadを実行します。
        /// </summary>
        public abstract void Reload();

        #endregion
    }
}
