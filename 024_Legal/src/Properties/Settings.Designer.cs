namespace Legal.Properties {
    
    
    // The settings of 024's PDF stamping; Default and the designer attributes come from the other part of this class.
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("235")]
        public double SikiNum_Y {
            get {
                return ((double)(this["SikiNum_Y"]));
            }
            set {
                this["SikiNum_Y"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("@\"C:\\Module_RY\\Current\\Works\\LPDFSharpLibTest\\LPDFSharpLibTest\\bin\\Debug\"")]
        public string foldaPath {
            get {
                return ((string)(this["foldaPath"]));
            }
            set {
                this["foldaPath"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("18")]
        public double rect_height {
            get {
                return ((double)(this["rect_height"]));
            }
            set {
                this["rect_height"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("18")]
        public double rect_width {
            get {
                return ((double)(this["rect_width"]));
            }
            set {
                this["rect_width"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("50")]
        public double rect_X {
            get {
                return ((double)(this["rect_X"]));
            }
            set {
                this["rect_X"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("230")]
        public double rect_Y {
            get {
                return ((double)(this["rect_Y"]));
            }
            set {
                this["rect_Y"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("52")]
        public double SikiNum_X {
            get {
                return ((double)(this["SikiNum_X"]));
            }
            set {
                this["SikiNum_X"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("8")]
        public double line_length {
            get {
                return ((double)(this["line_length"]));
            }
            set {
                this["line_length"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("16")]
        public double stringsize {
            get {
                return ((double)(this["stringsize"]));
            }
            set {
                this["stringsize"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("95")]
        public double Ki_X {
            get {
                return ((double)(this["Ki_X"]));
            }
            set {
                this["Ki_X"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("210")]
        public double Ki_Y {
            get {
                return ((double)(this["Ki_Y"]));
            }
            set {
                this["Ki_Y"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("68")]
        public double Siki_Point_X {
            get {
                return ((double)(this["Siki_Point_X"]));
            }
            set {
                this["Siki_Point_X"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("223")]
        public double Siki_Point_Y {
            get {
                return ((double)(this["Siki_Point_Y"]));
            }
            set {
                this["Siki_Point_Y"] = value;
            }
        }
    }
}
