/*
 * Builds the export dialog's data in one read-only pass over the drawing. Every model space
 * alignment becomes a row in one of two lists, chosen by whether it carries kilometre values, and
 * every point group becomes a row. The lists are filled inside the transaction and sorted after
 * it. Only FilePath can change later, and it raises PropertyChanged so a bound view follows it.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using TITNYLConverter.CivilHelper;
using Toporail.Model.Common;

namespace Toporail.Model.Export
{
    /// <summary>
    /// View model of the export dialog. Alignments that carry kilometre values are listed apart
    /// from the others, each with its first layout profile; every row starts ticked, and the file
    /// is named after the drawing.
    /// </summary>
    public class ExportModel : INotifyPropertyChanged
    {
        private string _filePath;

        public ExportModel(CivilDocument doc)
        {
            var alignments = new List<ExportableAlignment>();
            var kilometerAlignments = new List<ExportableAlignment>();
            var pointGroups = new List<ExportablePoints>();
            Database db = HostApplicationServices.WorkingDatabase;
            TransactionHelper.Wrap(ta =>
            {
                foreach (ObjectId id in db.GetAllObjectIdsOfType<Alignment>())
                {
                    Alignment alignment = (Alignment)ta.GetObject(id, OpenMode.ForRead);
                    // FirstOrDefault yields ObjectId.Null, the default of the ObjectId struct,
                    // when the alignment has no FG profile; each profile is opened only to read
                    // its type.
                    var row = new ExportableAlignment { Name = alignment.Name, ObjectID = id, ProfileID = alignment.GetProfileIds().Cast<ObjectId>().FirstOrDefault(p => ((Profile)ta.GetObject(p, OpenMode.ForRead)).ProfileType == ProfileType.FG), IsChecked = true };
                    (KilometerAlignmentExtendedData.GetKilometerValues(ta, id) is null ? alignments : kilometerAlignments).Add(row);
                }

                // Point groups keep the document's order; unlike the alignments, they are not
                // sorted.
                foreach (ObjectId id in doc.PointGroups)
                {
                    pointGroups.Add(new ExportablePoints { Name = ((PointGroup)ta.GetObject(id, OpenMode.ForRead)).Name, IsChecked = true });
                }
            }, false, false, false);

            Alignments = alignments.OrderBy(a => a.Name).ToList();
            KilometerAlignments = kilometerAlignments.OrderBy(a => a.Name).ToList();
            PointGroups = pointGroups;
            // Only the file name of the active document is kept: a drawing named A.dwg gives A.xtr
            // in the folder that DrawingHelper.GetDrawingDirectoryPath returns.
            string drawingName = Path.GetFileNameWithoutExtension(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Name);
            FilePath = Path.Combine(DrawingHelper.GetDrawingDirectoryPath(), drawingName + ".xtr");
        }

        public List<ExportableAlignment> Alignments { get; }
        public List<ExportableAlignment> KilometerAlignments { get; }
        public List<ExportablePoints> PointGroups { get; }

        public string FilePath
        {
            get { return _filePath; }
            set { _filePath = value; NotifyPropertyChanged(); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so FilePath's setter reports
        /// "FilePath".
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
