namespace TITNYLConverter.Properties
{
    /// <summary>
    ///  A strongly-typed resource class, for looking up localized strings, etc.
    ///  The ribbon reads the keys through <see cref="ResourceManager" />, so it is public.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        /// <summary>
        ///  Returns the cached ResourceManager instance used by this class.
        /// </summary>
        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("TITNYLConverter.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string Import => ResourceManager.GetString("Import", resourceCulture);

        public static string Export => ResourceManager.GetString("Export", resourceCulture);

        public static global::System.Drawing.Bitmap TITNYL_Import_16 => (global::System.Drawing.Bitmap)ResourceManager.GetObject("TITNYL_Import_16", resourceCulture);

        public static global::System.Drawing.Bitmap TITNYL_Export_16 => (global::System.Drawing.Bitmap)ResourceManager.GetObject("TITNYL_Export_16", resourceCulture);

        public static global::System.Drawing.Icon alignmentIcon => (global::System.Drawing.Icon)ResourceManager.GetObject("alignmentIcon", resourceCulture);

        public static global::System.Drawing.Icon profileIcon => (global::System.Drawing.Icon)ResourceManager.GetObject("profileIcon", resourceCulture);
    }
}
