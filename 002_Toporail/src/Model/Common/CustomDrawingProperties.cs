using System.Collections;
using Autodesk.AutoCAD.DatabaseServices;

namespace Toporail.Model.Common
{
    /// <summary>
    /// The drawing's custom properties that the .xtr header carries: language, grid and creator.
    /// </summary>
    public static class CustomDrawingProperties
    {
        public const string Language = "ToporailLanguage";
        public const string Grid = "ToporailGrid";
        public const string Creator = "ToporailCreator";

        /// <summary>
        /// Adds the properties that the drawing lacks, empty; values already set are kept.
        /// </summary>
        public static void SetAllProperties()
        {
            Database db = HostApplicationServices.WorkingDatabase;
            var builder = new DatabaseSummaryInfoBuilder(db.SummaryInfo);
            foreach (string key in new[] { Language, Grid, Creator })
            {
                if (!builder.CustomPropertyTable.Contains(key)) builder.CustomPropertyTable.Add(key, "");
            }
            db.SummaryInfo = builder.ToDatabaseSummaryInfo();
        }

        public static ToporailDrawingProperties GetAllToporailProperties()
        {
            IDictionary table = new DatabaseSummaryInfoBuilder(HostApplicationServices.WorkingDatabase.SummaryInfo).CustomPropertyTable;
            return new ToporailDrawingProperties { Language = table[Language] as string, Grid = table[Grid] as string, Creator = table[Creator] as string };
        }
    }

    public class ToporailDrawingProperties
    {
        public string Language { get; set; }
        public string Grid { get; set; }
        public string Creator { get; set; }
    }
}
