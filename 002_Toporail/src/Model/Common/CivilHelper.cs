using System.Collections.Generic;
using System.Linq;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices.Styles;
using Toporail.Properties;
using DrawingHelper = TITNYLConverter.CivilHelper.DrawingHelper;

namespace Toporail.Model.Common
{
    /// <summary>
    /// Layer and style lists for the import dialog's pickers, and the style ids the import creates
    /// objects with.
    /// </summary>
    public static class CivilHelper
    {
        public static List<ObjectId<LayerTableRecord>> GetLayerIDS() => DrawingHelper.GetLayerIDS().Keys.Select(id => (ObjectId<LayerTableRecord>)id).ToList();

        public static List<string> GetAlignmentStyleNames(CivilDocument doc) => DrawingHelper.GetAlignmentStyles(doc).Values.ToList();

        public static List<string> GetAlignmentlabelSetNames(CivilDocument doc) => DrawingHelper.GetAlignmentlabelStyles(doc).Values.ToList();

        public static List<string> GetProfileStyleNames(CivilDocument doc) => DrawingHelper.GetProfileStyles(doc).Values.ToList();

        public static List<string> GetProfilelabelSetNames(CivilDocument doc) => GetNames(doc.Styles.LabelSetStyles.ProfileLabelSetStyles);

        public static List<string> GetPointStyleNames(CivilDocument doc) => GetNames(doc.Styles.PointStyles);

        public static List<string> GetPointLabelStyleNames(CivilDocument doc) => GetNames(doc.Styles.LabelStyles.PointLabelStyles.LabelStyles);

        /// <summary>
        /// The point style named like the code, as the template brings them, else the last one chosen.
        /// </summary>
        public static string GetPointStyleName(string pointCode) =>
            CivilApplication.ActiveDocument.Styles.PointStyles.Contains(pointCode) ? pointCode : Settings1.Default.SelectedPointStyle;

        public static string GetPointLabelStyleName(string pointCode) =>
            CivilApplication.ActiveDocument.Styles.LabelStyles.PointLabelStyles.LabelStyles.Contains(pointCode) ? pointCode : Settings1.Default.SelectedPointLabelStyle;

        /// <summary>
        /// The style of that name, or the collection's first style when there is none.
        /// </summary>
        public static ObjectId GetStyleId(StyleCollectionBase styles, string name) =>
            !string.IsNullOrEmpty(name) && styles.Contains(name) ? styles[name] : styles[0];

        private static List<string> GetNames(IEnumerable<ObjectId> styles)
        {
            var names = new List<string>();
            TransactionHelper.Wrap(ta => names.AddRange(styles.Select(id => ((StyleBase)ta.GetObject(id, OpenMode.ForRead)).Name)));
            return names.OrderBy(n => n).ToList();
        }
    }
}
