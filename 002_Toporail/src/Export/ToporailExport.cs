/*
 * Writes the selected drawing content to a text export file at the model's path. It first reads
 * drawing properties and project info, then writes an @XTRA header line and the project info.
 * Inside one transaction it writes three sections in order: checked alignments with their profile
 * and cant data, checked point groups, and checked kilometre alignments. Before each record the
 * stream position is noted, and the local Drop helper cuts the file back to it and logs the error
 * if that record fails. Unchecked items produce no output.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using System.IO;
using Toporail.Model.Export;
using Toporail.Model.Common;

namespace Toporail.Export
{
    public class ToporailExport
    {
        #region public methods

        public static void Execute(ExportModel model)
        {
            // The header's date field comes from this value. The trailing timestamp reads the
            // clock again and uses the current culture's default format.
            DateTime date = DateTime.Now;
            // Both are read before the writer is created, so a failure here throws before the
            // target file is opened or overwritten.
            ToporailDrawingProperties drawingProp = CustomDrawingProperties.GetAllToporailProperties();
            List<ProjectInfo> projectInfos = ProjectInfo.GetAllProjectInfoFromDrawing();

            // Opened with append set to false, so an existing file at the path is replaced. Text
            // uses the platform's default encoding.
            using (StreamWriter sw = new StreamWriter(model.FilePath, false, Encoding.Default))
            {
                // Header fields are tab-separated: language, grid, and the date as month.day.year.
                // Creator and timestamp share the last field, separated by a space.
                sw.WriteLine($"@XTRA\t{drawingProp.Language}\t{drawingProp.Grid}\t{date.ToString("MM.dd.yyyy")}\t{drawingProp.Creator} {DateTime.Now.ToString()}");
                ProjectInfo.AddProjectInfoToFile(projectInfos, sw);

                // A record that fails partway is taken back out of the file, from where it
                // started, and the failure is logged.
                long Position()
                {
                    // StreamWriter buffers text, so it must be flushed before the base stream's
                    // position counts every character already written.
                    sw.Flush();
                    return sw.BaseStream.Position;
                }
                void Drop(long start, string name, Exception ex)
                {
                    sw.Flush();
                    // The flush first pushes out any buffered part of the failed record, so
                    // truncation removes all of it. For a record that starts at byte 1200 and has
                    // written 300 bytes, SetLength(1200) cuts the file from 1500 back to 1200.
                    sw.BaseStream.SetLength(start);
                    Event.Log(Event.Type.Error, "Toporail Export", $"Toporail Export could not write {name}: {ex.Message}");
                }




                // All drawing objects below are opened read-only through the transaction passed in
                // as ta. The writer stays open for the whole lambda and is closed by the using
                // block after Wrap returns.
                TransactionHelper.Wrap(ta =>
                {
                    //Write Alignment entities
                    try
                    {
                        // An exception anywhere in this loop ends the remaining alignments. The
                        // point and kilometre sections still run, each item in its own try.
                        foreach (ExportableAlignment exportable in model.Alignments)
                        {
                            if (exportable.IsChecked)
                            {
                                // Both checks run before either is tested. An alignment is written
                                // only when it and its profile both pass, and one that fails is
                                // skipped without a log entry.
                                bool isAllowedAlignment = CivilAlignment.IsAllowedAlignment(exportable.ObjectID, ta);
                                bool isAllowedProfile = CivilProfile.IsAllowedProfile(exportable.ProfileID, ta);
                                if (isAllowedAlignment)
                                {
                                    if (isAllowedProfile)
                                    {
                                        // If writing fails partway, the lines already written are
                                        // taken out again, and no blank line follows.
                                        long start = Position();
                                        try
                                        {
                                            //Write Alignment
                                            Alignment alignment = ta.GetObject(exportable.ObjectID, OpenMode.ForRead) as Alignment;
                                            TopoRailObjectProjectInfo alignmentPropValues = ToporailAlignmentExtendedDataProperties.GetExtendedProperties(alignment.ObjectId, ta);
                                            // N record: construction and demolition phase numbers
                                            // joined by a slash, then project name, Gauge and
                                            // Quality.
                                            sw.WriteLine($"N\t{alignmentPropValues.PhaseConstructionNumber}/{alignmentPropValues.PhaseDemolitionNumber}\t{alignmentPropValues.ProjectName}\t{alignmentPropValues.Gauge}\t{alignmentPropValues.Quality}");

                                            //Get profile
                                            Profile profile = null;
                                            // If the profile can't be opened, profile stays null.
                                            // The alignment is still written, just without profile
                                            // entities added.
                                            try
                                            {
                                                profile = (Profile)ta.GetObject(exportable.ProfileID, OpenMode.ForRead);
                                            }
                                            catch { }

                                            TopoRailObject topoRailObject = new TopoRailObject(alignment);
                                            topoRailObject.AddAlignmentEntities(TITNYLConverter.CivilHelper.AlignmentHelper.GetSortedEntities(alignment.Entities));
                                            List<AlignmentSubEntity> subentities = alignment.GetSubEntities().ToList();
                                            topoRailObject.AddAlignmentSubEntities(subentities);
                                            // Sorting is called only after both the entities and
                                            // the sub-entities are added. The three writes then
                                            // follow in alignment, profile, cant order.
                                            topoRailObject.SortAlignmentEntities();
                                            if (profile != null)
                                            {
                                                topoRailObject.AddProfileEntities(CivilProfile.SortEntities(profile.Entities));
                                            }
                                            topoRailObject.AddCANTEntities(alignment);


                                            topoRailObject.WriteAlignmentEntities(sw);
                                            topoRailObject.WriteProfileEntities(sw);
                                            topoRailObject.WriteCANTEntities(sw);
                                        }
                                        catch (Exception ex)
                                        {
                                            // Catching here keeps the failure from reaching the
                                            // outer catch, so the loop moves on to the next
                                            // alignment. The continue skips the blank separator
                                            // line.
                                            Drop(start, exportable.Name, ex);
                                            continue;
                                        }
                                        sw.WriteLine("");
                                    }
                                }
                            }
                        }
                    }
                    catch { }



                    // Set once any point is written, so the point section gets a single trailing
                    // blank line only when something was written to it.
                    bool writePointEmptyLine = false;

                    //Write point entities
                    foreach (ExportablePoints exportable in model.PointGroups)
                    {
                        if (exportable.IsChecked)
                        {
                            // Each group has its own start position, so a failing group loses only
                            // its own points and earlier groups stay in the file.
                            long start = Position();
                            try
                            {
                                // Looked up by name. A group renamed or removed since the model
                                // was built throws, which leaves that group out.
                                PointGroup pointGroup = ta.GetObject(CivilApplication.ActiveDocument.PointGroups[exportable.Name], OpenMode.ForRead) as PointGroup;
                                foreach (CogoPoint point in CivilPoint.GetCogoPoints(pointGroup))
                                {
                                    TopoPoint topoPoint = new TopoPoint(point);
                                    topoPoint.WritePointEntities(sw);
                                    writePointEmptyLine = true;
                                }
                            }
                            catch (Exception ex)
                            {
                                Drop(start, exportable.Name, ex);
                            }
                        }
                    }
                    if (writePointEmptyLine)
                    {
                        sw.WriteLine("");
                    }
                    





                    //Write KILB entities
                    foreach (ExportableAlignment exportable in model.KilometerAlignments)
                    {
                        if (exportable.IsChecked)
                        {
                            // This is the same per-item rollback as in the other sections. Here
                            // the blank line is written inside the try, so a failed kilometre
                            // record leaves neither its lines nor its separator.
                            long start = Position();
                            try
                            {
                                //Write Kilometer Alignment
                                Alignment alignment = ta.GetObject(exportable.ObjectID, OpenMode.ForRead) as Alignment;
                                KilometerValues kilometerValues = KilometerAlignmentExtendedData.GetKilometerValues(ta, alignment.ObjectId);
                                // The @KILB header line holds Kline then Kaxis, separated by a
                                // tab.
                                sw.WriteLine($"@KILB\t{kilometerValues.Kline.ToString()}\t{kilometerValues.Kaxis}");

                                //Get profile
                                Profile profile = null;
                                try
                                {
                                    profile = (Profile)ta.GetObject(exportable.ProfileID, OpenMode.ForRead);
                                }
                                catch { }

                                TopoRailObject topoRailObject = new TopoRailObject(alignment);
                                topoRailObject.AddKilometerAlignmentEntities(TITNYLConverter.CivilHelper.AlignmentHelper.GetSortedEntities(alignment.Entities));
                                List<AlignmentSubEntity> subentities = alignment.GetSubEntities().ToList();
                                topoRailObject.AddKilometerAlignmentSubEntities(subentities);
                                // Station equations are added alongside the entities and
                                // sub-entities before the kilometre sort runs.
                                topoRailObject.AddStationJumpEntities(alignment.StationEquations);
                                topoRailObject.SortKilometerAlignmentEntities();
                                if (profile != null)
                                {
                                    // Initial heights are added only when the profile opened.
                                    // Without it, the kilometre entities are still written.
                                    topoRailObject.AddInitialHeights(profile);
                                }

                                topoRailObject.WriteKilometerAlignmentEntities(sw);                               
                                sw.WriteLine("");
                            }
                            catch (Exception ex)
                            {
                                Drop(start, exportable.Name, ex);
                            }
                        }
                    }
                }, false, false, false);
            }
        }

        #endregion
    }
}
