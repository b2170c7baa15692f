/*
 * Holds a session that lives in an XML file under RootDirectory. LoadSessionInfo turns the Request
 * element into the action type, gateway kind, specific mode, an optional host window handle and
 * optional property search values. SaveSessionInfo writes a Results element back into the same
 * file. Both read through LoadRequestSession, which drops the Results written by an earlier save,
 * so each save replaces the previous result instead of adding another.
 */
namespace Legal.TokiGWAppLib {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml.Linq;
    using Legal.FENROBEX.TokiGW2;
    using JalsaLia.Util.Xml;
    using JalsaLia.UI.Core.Util;
    using JalsaLia.Util.Logging;
    using Legal.ToukiJouhouService.DataModel;

    public class TokiGWSessionCtx {
        private string _sessionFileName = "TokiGWSession.xml";
        private TokiGWAppActionType _actionType;
        private TokiGWKind _gwKind;
        private TokiGWSpecific _gwSpecific = TokiGWSpecific.Otsugo;
        private TokiGWPropertySerarchCtx _propertySerarchCtx;

        public string RootDirectory { get; set; }
        public string SessionFileName {
            get { return _sessionFileName; }
            set {
                // Null or empty values are ignored, so the default name stays in place.
                if (!string.IsNullOrEmpty(value)) {
                    _sessionFileName = value;
                }
            }
        }
        public TokiGWAppActionType ActionType {
            get { return this._actionType; }
        }
        public TokiGWKind Kind {
            get { return this._gwKind; }
        }
        public TokiGWSpecific Specific {
            get { return this._gwSpecific; }
        }

        private IntPtr? _hdl = null;
        public IntPtr? AppCtxHandle {
            get { return this._hdl; }
        }

        public TokiGWPropertySerarchCtx MakeClonePropertySearchCtx() {
            if (this._propertySerarchCtx == null) {
                return new TokiGWPropertySerarchCtx();
            }
            else {
                return this._propertySerarchCtx.MakeClone();
            }
        }

        private string MakeSessionFileName() {
            string ret = System.IO.Path.Combine(this.RootDirectory, this.SessionFileName);
            return ret;
        }

        /// <summary>
        /// Throws FileNotFoundException when the file is absent. The first Results element is
        /// removed only in memory, so a save can add a fresh one without keeping the old one.
        /// </summary>
        private XElement LoadRequestSession() {
            string rfile = this.MakeSessionFileName();
            if (!System.IO.File.Exists(rfile)) {
                throw new FileNotFoundException("セッションファイル（" + rfile + "）がありません");
            }
            XElement req = XElement.Load(rfile);
            XElement results = req.Element("Results");
            if (results != null) {
                results.Remove();
            }
            return req;
        }

        public void LoadSessionInfo() {
            XElement req = this.LoadRequestSession();
            XElement request = req.Element("Request");
            if (request == null) {
                throw new Exception("セッション情報にRequestエレメントが見つかりませんでした");
            }

            // Anything other than Auto, in any letter case, gives IE.
            this._actionType = TokiGWAppActionType.IE;
            if ("Auto".Equals(request.GetStringValue("ActionType"), StringComparison.OrdinalIgnoreCase)) {
                this._actionType = TokiGWAppActionType.Auto;
            }
            this._gwKind = TokiGWKind.PROPERTY;
            // COMMERCE forces the IE action, so a commerce session never opens the automatic
            // window even when ActionType is Auto.
            if ("COMMERCE".Equals(request.GetStringValue("Kind"), StringComparison.OrdinalIgnoreCase)) {
                this._gwKind = TokiGWKind.COMMERCE;
                this._actionType = TokiGWAppActionType.IE;
            }
            this._gwSpecific = TokiGWSpecific.Otsugo;
            // Only any, in any letter case, selects Kogo; every other value leaves Otsugo.
            if ("any".Equals(request.GetStringValue("Specific"), StringComparison.OrdinalIgnoreCase)) {
                this._gwSpecific = TokiGWSpecific.Kogo;
            }
            var appCtx = request.Element("AppCtx");
            if (appCtx != null) {
                try {
                    // The handle is parsed as hexadecimal, so 1A2B becomes 6699. An unparsable or
                    // out-of-range value is ignored, and AppCtxHandle stays null.
                    string hdl = appCtx.GetStringValue("Handle");
                    int ihdl = Convert.ToInt32(hdl, 16);
                    this._hdl = new IntPtr(ihdl);
                }
                catch {
                }
            }

            var element = request.Element("propertySearch");
            if (element != null) {
                this._propertySerarchCtx = new TokiGWPropertySerarchCtx();
                try {
                    // A missing propertykind element or kind attribute throws and is ignored,
                    // which leaves PropertyKind at its default. The value 土地 gives Tochi, and any
                    // other non-empty value gives Tatemono.
                    var pkind = element.Element("propertykind").Attribute("kind").Value;
                    if (!string.IsNullOrEmpty(pkind)) {
                        this._propertySerarchCtx.PropertyKind = "土地".Equals(pkind) ? TJSFudousanKind.Tochi : TJSFudousanKind.Tatemono;
                    }
                }
                catch {
                }
                var whereabouts = element.Element("whereabouts");
                if (whereabouts != null) {
                    this._propertySerarchCtx.District = whereabouts.GetStringValue("district");
                    this._propertySerarchCtx.Number = whereabouts.GetStringValue("number");
                }
                var hint = element.Element("hint");
                if (hint != null) {
                    this._propertySerarchCtx.Sitecode = hint.GetStringValue("sitecode");
                }
            }
        }

        /// <summary>
        /// Adds SyncType sync or async and one InformerFile per name. It then re-reads the file,
        /// replaces its Results and saves it, and it throws like loading does if the file is gone.
        /// </summary>
        public void SaveSessionInfo(ITokiGWSessionResult sessionResult) {
            var ele = new XElement("Results");
            string sync = sessionResult.ResultIsSync ? "sync" : "async";
            ele.Add(new XElement("SyncType", sync));

            var files = sessionResult.GetInformerFiles();
            if (files != null) {
                foreach (var file in files) {
                    ele.Add(new XElement("InformerFile", file));
                }
            }

            XElement req = this.LoadRequestSession();
            req.Add(ele);
            string rfile = this.MakeSessionFileName();
            req.Save(rfile);
        }
    }

    public class TokiGWPropertySerarchCtx {
        private TJSFudousanKind _pkind;

        public TJSFudousanKind PropertyKind {
            get { return this._pkind; }
            set { this._pkind = value; }
        }
        public string District { get; set; }
        public string Number { get; set; }
        public string Sitecode { get; set; }

        /// <summary>
        /// Copies all four values into a new object, so later edits on either side do not affect
        /// the other.
        /// </summary>
        public TokiGWPropertySerarchCtx MakeClone() {
            return new TokiGWPropertySerarchCtx() {
                _pkind = this._pkind,
                District = this.District,
                Number = this.Number,
                Sitecode = this.Sitecode
            };
        }
    }

}
