namespace Toporail.Properties
{
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.5.0.0")]
    internal sealed class Settings1 : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings1 defaultInstance = ((Settings1)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings1())));

        public static Settings1 Default
        {
            get
            {
                return defaultInstance;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ImportDirectory
        {
            get
            {
                return ((string)(this["ImportDirectory"]));
            }
            set
            {
                this["ImportDirectory"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SelectedProfileStyle
        {
            get
            {
                return ((string)(this["SelectedProfileStyle"]));
            }
            set
            {
                this["SelectedProfileStyle"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SelectedAlignmentLabelstyle
        {
            get
            {
                return ((string)(this["SelectedAlignmentLabelstyle"]));
            }
            set
            {
                this["SelectedAlignmentLabelstyle"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SelectedProfileLabelStyle
        {
            get
            {
                return ((string)(this["SelectedProfileLabelStyle"]));
            }
            set
            {
                this["SelectedProfileLabelStyle"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SelectedAlignmentstyle
        {
            get
            {
                return ((string)(this["SelectedAlignmentstyle"]));
            }
            set
            {
                this["SelectedAlignmentstyle"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SelectedPointStyle
        {
            get
            {
                return ((string)(this["SelectedPointStyle"]));
            }
            set
            {
                this["SelectedPointStyle"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SelectedPointLabelStyle
        {
            get
            {
                return ((string)(this["SelectedPointLabelStyle"]));
            }
            set
            {
                this["SelectedPointLabelStyle"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SelectedLayerID
        {
            get
            {
                return ((string)(this["SelectedLayerID"]));
            }
            set
            {
                this["SelectedLayerID"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SelectedKilometerProfileStyle
        {
            get
            {
                return ((string)(this["SelectedKilometerProfileStyle"]));
            }
            set
            {
                this["SelectedKilometerProfileStyle"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SelectedkilometerAlignmentLabelstyle
        {
            get
            {
                return ((string)(this["SelectedkilometerAlignmentLabelstyle"]));
            }
            set
            {
                this["SelectedkilometerAlignmentLabelstyle"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SelectedKilometerProfileLabelStyle
        {
            get
            {
                return ((string)(this["SelectedKilometerProfileLabelStyle"]));
            }
            set
            {
                this["SelectedKilometerProfileLabelStyle"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SelectedKilomterAlignmentstyle
        {
            get
            {
                return ((string)(this["SelectedKilomterAlignmentstyle"]));
            }
            set
            {
                this["SelectedKilomterAlignmentstyle"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SelectedKilometerLayerID
        {
            get
            {
                return ((string)(this["SelectedKilometerLayerID"]));
            }
            set
            {
                this["SelectedKilometerLayerID"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("LowSideRail")]
        public string PivotMethodType
        {
            get
            {
                return ((string)(this["PivotMethodType"]));
            }
            set
            {
                this["PivotMethodType"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("None")]
        public string CantType
        {
            get
            {
                return ((string)(this["CantType"]));
            }
            set
            {
                this["CantType"] = value;
            }
        }
    }
}
