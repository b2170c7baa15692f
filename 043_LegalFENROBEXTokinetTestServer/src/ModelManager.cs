/*
 * Holds the process-wide singleton that owns the test server's model components and resource
 * managers and exposes them through ITokinetResources. Startup builds the instance. Its
 * constructor creates the Yoshiki, site and service-center managers from folders under a fixed
 * storage root, and registers the instance as TokinetResources.Resources if none is set. Init then
 * starts the certificate, applicant, case and web-server models in that order. Shutdown stops them
 * in reverse order and clears the instance, after which Instance throws until Startup runs again.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.IO;
using System.Data.SqlClient;
using System.Xml.Linq;
using System.Xml.XPath;
using Legal.FENROBEX.Tokinet.DataModel;

namespace Legal.FENROBEX.Tokinet.TestServer
{
    /// <summary>
    /// 電子申請受付データベースの管理インターフェイスです。
    /// </summary>
    public class ModelManager : ITokinetResources
    {
        #region 管理機能
        static ModelManager _instance;

        /// <summary>
        /// 唯一のインスタンスです。
        /// </summary>
        public static ModelManager Instance
        {
            get
            {
                // Access before Startup or after Shutdown fails here instead of returning null.
                if (_instance == null)
                {
                    throw new Exception("ModelManagerは起動していない");
                }
                return _instance;
            }
        }

        /// <summary>
        /// 本インターフェイスを開始します。
        /// </summary>
        public static void Startup()
        {
            // A second Startup without a Shutdown in between is rejected, so the components are
            // never started twice.
            if (_instance != null)
            {
                throw new Exception("既にインスタンスが作成されています");
            }
            _instance = new ModelManager();
            _instance.Init();
        }

        /// <summary>
        /// 本インターフェイスを終了します。
        /// </summary>
        public static void Shutdown()
        {
            // Calling Shutdown when nothing is running does nothing.
            if (_instance != null)
            {
                _instance.Close();
                _instance = null;
            }
        }


        /// <summary>
        /// 構成
        /// </summary>
        List<IModelComponent> _components = new List<IModelComponent>();

        /// <summary>
        /// ストレージ・ルートフォルダ
        /// </summary>
        string _storageRootPath = @"C:\Legal\LTokinetServer";

        ModelManager()
        {
            // ResourceRootPath is usable here because field initializers, including
            // _storageRootPath, run before the constructor body. The service-center manager and
            // the site manager are given the same Site_inf folder.
            _yoshikiMgr = new Resources.Yoshiki.YoshikiManager(Path.Combine(ResourceRootPath, @"Yoshiki\様式"));
            _siteMgr = new Resources.Site.TokishoSiteManager(Path.Combine(ResourceRootPath, "Site_inf"));
            _mojscMgr = new Resources.FenrobexSC.FenrobexSCSiteManager(Path.Combine(ResourceRootPath, "Site_inf"));

            // An already-registered resource provider is left in place; this instance is installed
            // only when none exists.
            if (TokinetResources.HasResources == false)
            {
                TokinetResources.Resources = this;
            }
        }

        void Init()
        {
            // The order matters for Close, which stops the same four components in reverse, ending
            // with the certificate manager.
            this._certMgr = new CertManagerImpl.CertManagerModel();
            StartupComponent(this._certMgr);

            this._shinseisyaJohoMgr = new ShinseishaJohoImpl.ShinseishaJohoManagerModel();
            StartupComponent(this._shinseisyaJohoMgr);

            this._shinseiAnkenMgr = new ShinseiAnkenImpl.ShinseiAnkenManagerModel();
            StartupComponent(this._shinseiAnkenMgr);

            this._wserver = new WServer.TokinetServerModel();
            StartupComponent(this._wserver);
        }

        void Close()
        {
            // Each field is null-checked and then cleared, so Close stops only components that are
            // still set.
            if (_wserver != null)
            {
                ShutdownComponent(_wserver);
                _wserver = null;
            }
            if (_shinseiAnkenMgr != null)
            {
                ShutdownComponent(_shinseiAnkenMgr);
                _shinseiAnkenMgr = null;
            }
            if (_shinseisyaJohoMgr != null)
            {
                ShutdownComponent(_shinseisyaJohoMgr);
                _shinseisyaJohoMgr = null;
            }
            if (_certMgr != null)
            {
                ShutdownComponent(_certMgr);
                _certMgr = null;
            }
        }
        /// <summary>
        /// Startup is called before the model is added to _components, so a model whose Startup
        /// throws is not recorded.
        /// </summary>
        void StartupComponent(IModelComponent model)
        {
            model.Startup();
            _components.Add(model);
        }

        /// <summary>
        /// Shutdown runs before removal, so if it throws, the model stays in _components.
        /// </summary>
        void ShutdownComponent(IModelComponent model)
        {
            model.Shutdown();
            _components.Remove(model);
        }

        #endregion

        #region 各種モデル
        ShinseishaJohoImpl.ShinseishaJohoManagerModel _shinseisyaJohoMgr;
        ShinseiAnkenImpl.ShinseiAnkenManagerModel _shinseiAnkenMgr;
        CertManagerImpl.CertManagerModel _certMgr;
        WServer.TokinetServerModel _wserver;
        #endregion

        #region IModelHost メンバー
        public IShinseishaJohoManager ShinseishaJohoManager
        {
            get { return _shinseisyaJohoMgr; }
        }

        public IShinseiAnkenManager ShinseiAnkenManager
        {
            get { return _shinseiAnkenMgr; }
        }

        public ICertManager CertManager
        {
            get { return _certMgr; }
        }

        public ITokinetWServer TokinetWServer
        {
            get { return _wserver; }
        }
        #endregion

        #region IResourceHost メンバー
        public string DataRootPath
        {
            // Both roots are built from _storageRootPath, giving its Data and Resource subfolders.
            get { return Path.Combine(_storageRootPath, "Data"); }
        }

        public string ResourceRootPath
        {
            get { return Path.Combine(_storageRootPath, "Resource"); }
        }

        public IYoshikiManager YoshikiManager
        {
            get { return _yoshikiMgr; }
        }
        Resources.Yoshiki.YoshikiManager _yoshikiMgr;

        public ITokishoSiteManager TokishoSiteManager
        {
            get { return _siteMgr; }
        }
        Resources.Site.TokishoSiteManager _siteMgr;

        public ITokishoSiteManager FenrobexSCSiteManager
        {
            get { return _mojscMgr; }
        }
        Resources.FenrobexSC.FenrobexSCSiteManager _mojscMgr;

        #endregion

    }
}
