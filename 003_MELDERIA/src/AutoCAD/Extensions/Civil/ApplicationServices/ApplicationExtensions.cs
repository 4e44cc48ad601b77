using System.Globalization;

namespace AutoCAD.Extensions.Civil.ApplicationServices
{
    public static class ApplicationExtensions
    {
        /// <summary>
        ///     Gets the two-letter ISO code of the country the application runs in.
        /// </summary>
        public static string Country => RegionInfo.CurrentRegion.TwoLetterISORegionName;
    }
}
