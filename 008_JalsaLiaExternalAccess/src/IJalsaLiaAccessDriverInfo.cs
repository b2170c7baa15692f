using System.Xml.Linq;

namespace JalsaLia.ExternalAccess
{
    /// <summary>外部アクセスドライバー情報のインターフェース
    /// </summary>
    public interface IJalsaLiaAccessDriverInfo
    {
        /// <summary>アプリケーションID</summary>
        string AppId { get; }

        /// <summary>アプリケーションの名称</summary>
        string AppTitle { get; }

        /// <summary>アプリケーションフォルダパス</summary>
        string ApplicationFolderPath { get; }

        /// <summary>ドライバーのドメイン名</summary>
        string DriverDomainName { get; }

        /// <summary>ドライバーアセンブリパス</summary>
        string DriverAssemblyPath { get; }

        /// <summary>ドライバータイプ</summary>
        string DriverType { get; }

        /// <summary>情報を使用したドライバーを取得可能であることを判定する</summary>
        bool isUsableInfo();

        /// <summary>Xmlを出力する</summary>
        XElement ToXml();

        /// <summary>アクセスドライバー情報で定義する構成情報ファイルのパスを返す。</summary>
        string GetConfigurationFile();

        /// <summary>新規ドライバー情報が有効になったかを判定する</summary>
        bool IsExistNewDriver { get; }

        /// <summary>Reloadを実行します。</summary>
        void Reload();
    }
}
