namespace Toporail.Properties {
    /// <summary>
    /// Strongly typed access to the embedded resource set. Each property looks its key up by name
    /// when it is read, so a key that is renamed or removed in the resource file is not caught at
    /// compile time.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public partial class Resources {
        
        /// <summary>
        /// Created on first use by the ResourceManager getter and then reused for every later
        /// lookup.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// While this is null, lookups use the current UI culture of the calling thread. Once set,
        /// it applies to every property below.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        /// <summary>
        /// Internal so callers go through the static members; an instance holds no state of its
        /// own.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                // No lock is taken here. Concurrent first calls can each build a manager, and the
                // last assignment is the one kept; all of them read the same embedded resources.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must be the root namespace plus the resource file name. If it
                    // does not match, every lookup throws MissingManifestResourceException.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Toporail.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        /// The property name and the key string are kept identical. A key missing from the neutral
        /// set and every satellite makes the getter return null, so callers can receive null.
        /// </summary>
        public static string AlignmentLabelStyle {
            get {
                return ResourceManager.GetString("AlignmentLabelStyle", resourceCulture);
            }
        }
        
        public static string Alignments {
            get {
                return ResourceManager.GetString("Alignments", resourceCulture);
            }
        }
        
        public static string AlignmentStyle {
            get {
                return ResourceManager.GetString("AlignmentStyle", resourceCulture);
            }
        }
        
        public static string Browse {
            get {
                return ResourceManager.GetString("Browse", resourceCulture);
            }
        }
        
        public static string CANTCurve {
            get {
                return ResourceManager.GetString("CANTCurve", resourceCulture);
            }
        }
        
        public static string Change {
            get {
                return ResourceManager.GetString("Change", resourceCulture);
            }
        }
        
        public static string ChangeAlignmentLabelStyle {
            get {
                return ResourceManager.GetString("ChangeAlignmentLabelStyle", resourceCulture);
            }
        }
        
        public static string ChangeAlignmentStyle {
            get {
                return ResourceManager.GetString("ChangeAlignmentStyle", resourceCulture);
            }
        }
        
        public static string ChangeLayer {
            get {
                return ResourceManager.GetString("ChangeLayer", resourceCulture);
            }
        }
        
        public static string ChangePointLabelStyle {
            get {
                return ResourceManager.GetString("ChangePointLabelStyle", resourceCulture);
            }
        }
        
        public static string ChangePointStyle {
            get {
                return ResourceManager.GetString("ChangePointStyle", resourceCulture);
            }
        }
        
        public static string ChangeProfileLabelStyle {
            get {
                return ResourceManager.GetString("ChangeProfileLabelStyle", resourceCulture);
            }
        }
        
        public static string ChangeProfileStyle {
            get {
                return ResourceManager.GetString("ChangeProfileStyle", resourceCulture);
            }
        }
        
        public static string FilterBy {
            get {
                return ResourceManager.GetString("FilterBy", resourceCulture);
            }
        }
        
        /// <summary>
        /// Text for the import command, kept apart from the export texts below.
        /// </summary>
        public static string ImportMessage {
            get {
                return ResourceManager.GetString("ImportMessage", resourceCulture);
            }
        }
        
        public static string ImportToolTip {
            get {
                return ResourceManager.GetString("ImportToolTip", resourceCulture);
            }
        }
        
        public static string IncludedAlignments {
            get {
                return ResourceManager.GetString("IncludedAlignments", resourceCulture);
            }
        }
        
        public static string IncludedPoints {
            get {
                return ResourceManager.GetString("IncludedPoints", resourceCulture);
            }
        }
        
        public static string InputData {
            get {
                return ResourceManager.GetString("InputData", resourceCulture);
            }
        }
        
        public static string KeepTangency {
            get {
                return ResourceManager.GetString("KeepTangency", resourceCulture);
            }
        }
        
        public static string KilometerAlignment {
            get {
                return ResourceManager.GetString("KilometerAlignment", resourceCulture);
            }
        }
        
        public static string Output {
            get {
                return ResourceManager.GetString("Output", resourceCulture);
            }
        }
        
        public static string PhaseConstruction {
            get {
                return ResourceManager.GetString("PhaseConstruction", resourceCulture);
            }
        }
        
        public static string PhaseDemolition {
            get {
                return ResourceManager.GetString("PhaseDemolition", resourceCulture);
            }
        }
        
        /// <summary>
        /// Label for the pivot choice whose saved value defaults to LowSideRail in the user
        /// settings.
        /// </summary>
        public static string PivotMethod {
            get {
                return ResourceManager.GetString("PivotMethod", resourceCulture);
            }
        }
        
        public static string PointCode {
            get {
                return ResourceManager.GetString("PointCode", resourceCulture);
            }
        }
        
        public static string PointGroup {
            get {
                return ResourceManager.GetString("PointGroup", resourceCulture);
            }
        }
        
        public static string PointLabelStyle {
            get {
                return ResourceManager.GetString("PointLabelStyle", resourceCulture);
            }
        }
        
        public static string Points {
            get {
                return ResourceManager.GetString("Points", resourceCulture);
            }
        }
        
        public static string PointStyle {
            get {
                return ResourceManager.GetString("PointStyle", resourceCulture);
            }
        }
        
        public static string Profile {
            get {
                return ResourceManager.GetString("Profile", resourceCulture);
            }
        }
        
        public static string ProfileLabelStyle {
            get {
                return ResourceManager.GetString("ProfileLabelStyle", resourceCulture);
            }
        }
        
        public static string ProfileStyle {
            get {
                return ResourceManager.GetString("ProfileStyle", resourceCulture);
            }
        }
        
        public static string ProjectName {
            get {
                return ResourceManager.GetString("ProjectName", resourceCulture);
            }
        }
        
        public static string SelectAlignmentLabelStyle {
            get {
                return ResourceManager.GetString("SelectAlignmentLabelStyle", resourceCulture);
            }
        }
        
        public static string SelectAlignmentStyle {
            get {
                return ResourceManager.GetString("SelectAlignmentStyle", resourceCulture);
            }
        }
        
        public static string SelectLayer {
            get {
                return ResourceManager.GetString("SelectLayer", resourceCulture);
            }
        }
        
        public static string SelectPointLabelStyle {
            get {
                return ResourceManager.GetString("SelectPointLabelStyle", resourceCulture);
            }
        }
        
        public static string SelectPointStyle {
            get {
                return ResourceManager.GetString("SelectPointStyle", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key is spelled exactly as in the resource file. Changing the name here without
        /// changing that entry makes the getter return null.
        /// </summary>
        public static string SelectProfileLableStyle {
            get {
                return ResourceManager.GetString("SelectProfileLableStyle", resourceCulture);
            }
        }
        
        public static string SelectProfileStyle {
            get {
                return ResourceManager.GetString("SelectProfileStyle", resourceCulture);
            }
        }
        
        public static string Settings {
            get {
                return ResourceManager.GetString("Settings", resourceCulture);
            }
        }
        
        public static string Tangency {
            get {
                return ResourceManager.GetString("Tangency", resourceCulture);
            }
        }
        
        public static string ToolTipALstyle {
            get {
                return ResourceManager.GetString("ToolTipALstyle", resourceCulture);
            }
        }
        
        public static string ToolTipAstyle {
            get {
                return ResourceManager.GetString("ToolTipAstyle", resourceCulture);
            }
        }
        
        public static string ToolTipFilter {
            get {
                return ResourceManager.GetString("ToolTipFilter", resourceCulture);
            }
        }
        
        public static string ToolTipLayer {
            get {
                return ResourceManager.GetString("ToolTipLayer", resourceCulture);
            }
        }
        
        public static string ToolTipPLstyle {
            get {
                return ResourceManager.GetString("ToolTipPLstyle", resourceCulture);
            }
        }
        
        public static string ToolTipPointStyle {
            get {
                return ResourceManager.GetString("ToolTipPointStyle", resourceCulture);
            }
        }
        
        public static string ToolTipPstyle {
            get {
                return ResourceManager.GetString("ToolTipPstyle", resourceCulture);
            }
        }
        
        public static string ToolTipTangent {
            get {
                return ResourceManager.GetString("ToolTipTangent", resourceCulture);
            }
        }
        
        /// <summary>
        /// Same rule: this key must match its resource entry character for character.
        /// </summary>
        public static string TootTipHeading {
            get {
                return ResourceManager.GetString("TootTipHeading", resourceCulture);
            }
        }
        
        /// <summary>
        /// GetObject returns null for a missing key, and the cast passes that null on. A resource
        /// of another type under this key throws InvalidCastException instead.
        /// </summary>
        public static System.Drawing.Bitmap Toporail_Export_16 {
            get {
                object obj = ResourceManager.GetObject("Toporail_Export_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Each icon has a plain key and a key ending in _dark. Both entries must exist, or the
        /// getter for the missing one returns null.
        /// </summary>
        public static System.Drawing.Bitmap Toporail_Export_16_dark {
            get {
                object obj = ResourceManager.GetObject("Toporail_Export_16_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Toporail_Import_16 {
            get {
                object obj = ResourceManager.GetObject("Toporail_Import_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Toporail_Import_16_dark {
            get {
                object obj = ResourceManager.GetObject("Toporail_Import_16_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Toporail_Settings_16 {
            get {
                object obj = ResourceManager.GetObject("Toporail_Settings_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Toporail_Settings_16_dark {
            get {
                object obj = ResourceManager.GetObject("Toporail_Settings_16_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
