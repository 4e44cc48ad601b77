/*
 * Builds a Civil 3D rail alignment from a list of imported track entries, all inside one
 * transaction that runs when the object is constructed. Lines and arcs are placed first as fixed
 * entities at their stored coordinates. A second pass then fits spirals between neighbours that
 * are already placed, picking the Civil API call by which neighbours exist and are placed. Spirals
 * that come before the first line or arc are attached last, working backwards. Each TITData entry
 * carries state shared by all passes: IsAlreadyCreated tells later steps whether it is placed, and
 * CivilAlignmentEntity holds the entity its neighbours attach to. Failures on single entries are
 * logged with their start chainage and skipped.
 */
#pragma warning disable

using System;
using System.Collections.Generic;
using System.Linq;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.Geometry;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Point3d = Autodesk.AutoCAD.Geometry.Point3d;
using Vector3d = Autodesk.AutoCAD.Geometry.Vector3d;
using Entity = Autodesk.AutoCAD.DatabaseServices.Entity;

namespace TITNYLConverter.CivilHelper
{
    /// <summary>
    /// Keeps only the id of the alignment it created; all geometry work happens during
    /// construction.
    /// </summary>
    public class AlignmentTIT
    {
        /// <summary>
        /// Id of the new alignment; it stays ObjectId.Null when the model's alignment name is
        /// blank, because creation is then skipped.
        /// </summary>
        public ObjectId civilAlignment { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="model"></param>
        public AlignmentTIT(Model.ImportModel model)
        {
           
            // Construction alone performs the whole import; there is no separate call to make
            // afterwards.
            CreateAlignmentFromData(model);
            
            
        }
        
        # region Create Alignment from TIT data

        private void CreateAlignmentFromData(Model.ImportModel Model)
        {
            // TransactionHelper.Wrap supplies the transaction ta, and every database object below
            // is opened through it.
            TransactionHelper.Wrap((ta =>
            {
                CivilDocument civilDoc = CivilDocument.GetCivilDocument(HostApplicationServices.WorkingDatabase);

                // A blank name skips creation, both entry passes, the leading spirals and folder
                // placement.
                if (!string.IsNullOrWhiteSpace(Model.AlignmentName))
                {
                    // GetNextUniqueName gives an alignment name not yet in use, derived from the
                    // requested one, so a repeated import does not fail on a duplicate name.
                    string alignmentName = Alignment.GetNextUniqueName(Model.AlignmentName);
                    

                    // ObjectId.Null as the site id makes the alignment siteless; layer, style and
                    // label set come from the model, and the type is fixed to Rail.
                    civilAlignment = Alignment.Create(civilDoc, alignmentName, ObjectId.Null, (ObjectId)Model.AlignmentLayer, Model.SelectedAlignmentStyle, Model.SelectedlabelStyle, AlignmentType.Rail);

                    // Opened for write because both passes add entities to alignment.Entities and
                    // may remove them.
                    Alignment alignment = (Autodesk.Civil.DatabaseServices.Alignment)ta.GetObject(civilAlignment, OpenMode.ForWrite);

                    if(Model.TITEntities != null && Model.TITEntities.Collection != null)
                    {

                        // First Process all of the Lines and Arcs
                        for (int i = 0; i <= Model.TITEntities.Collection.Count - 1; ++i)
                        {
                            TITHelper.TITData TITData = Model.TITEntities.Collection[i];
                            if (TITData.Geometry.IsLine)
                            {
                                AddLine(alignment, TITData);
                            }
                            else if (TITData.Geometry.IsCurve)
                            {
                                AddCurve(alignment, TITData);
                            }
                        }

                        // Second pass: each entry still unplaced is fitted by looking at one entry
                        // before it and up to two after it. Entries are visited in order, so a
                        // spiral placed at j can serve as the placed predecessor for j + 1.
                        for (int j = 0; j <= Model.TITEntities.Collection.Count - 1; ++j)
                        {
                            TITHelper.TITData PreviousTITData = null;
                            TITHelper.TITData CurrentTITData = Model.TITEntities.Collection[j];
                            TITHelper.TITData NextTITData = null;
                            TITHelper.TITData NextToNextTITData = null;

                            if (j != 0)
                            {
                                PreviousTITData = Model.TITEntities.Collection[j - 1];
                            }

                            // Near the end of the list these stay null: with 5 entries, j = 3 has
                            // a next but no next-to-next, and j = 4 has neither.
                            if (j < Model.TITEntities.Collection.Count - 1)
                            {
                                NextTITData = Model.TITEntities.Collection[j + 1];
                            }
                            if (j < Model.TITEntities.Collection.Count - 2)
                            {
                                NextToNextTITData = Model.TITEntities.Collection[j + 2];
                            }
                            // Lines, arcs and the second spiral of a pair built at j - 1 are
                            // skipped here.
                            if (CurrentTITData.IsAlreadyCreated == false)
                            {
                                try
                                {

                                    // Case 1: a single spiral between a placed predecessor and a
                                    // placed line or arc.
                                    if (PreviousTITData != null && NextTITData != null &&
                                        NextTITData.Geometry.IsSpiral == false && PreviousTITData.IsAlreadyCreated == true
                                        && NextTITData.IsAlreadyCreated == true)
                                    {
                                        AlignmentSpiral spiral = AddSpiralWhenNextEntityIsLineOrCurve(alignment, PreviousTITData,
                                            NextTITData, CurrentTITData);

                                        // A null spiral (no tangent intersection) throws here and
                                        // is logged by the catch below. If the spiral ends more
                                        // than 0.0001 from the next entity's start in plan, that
                                        // line or arc is removed and rebuilt from the spiral's end
                                        // to its original end point, which also updates its
                                        // CivilAlignmentEntity.
                                        if (spiral.EndPoint.GetDistanceTo(GetStartPoint(NextTITData.CivilAlignmentEntity).To2d()) > 0.0001)
                                        {
                                            alignment.Entities.Remove(NextTITData.CivilAlignmentEntity);

                                            if (NextTITData.Geometry.IsCurve)
                                            {
                                                AddCurve(alignment, NextTITData, spiral.EndPoint.To3d());
                                            }

                                            if (NextTITData.Geometry.IsLine)
                                            {
                                                AddLine(alignment, NextTITData, spiral.EndPoint.To3d());
                                            }
                                        }

                                    }
                                    else if (PreviousTITData != null && NextToNextTITData != null && NextToNextTITData.IsAlreadyCreated == true
                                        && NextTITData != null && NextTITData.IsAlreadyCreated == false && NextTITData.Geometry.IsSpiral)
                                    {

                                        // Case 2: current and next are both spirals and the entry
                                        // after them is placed. The pair is built in one call when
                                        // both neighbours are curves or both are lines; any other
                                        // mix leaves both unplaced without a log entry.
                                        if (PreviousTITData.Geometry.IsCurve
                                            && NextToNextTITData.Geometry.IsCurve)
                                        {
                                            AddTwoSpiralsBetweenCurves(alignment, PreviousTITData, NextTITData,
                                                NextToNextTITData, CurrentTITData);
                                        }
                                        else if (PreviousTITData.Geometry.IsLine &&
                                                 NextToNextTITData.Geometry.IsLine)
                                        {
                                            AddTwoSpiralsBetweenTangents(alignment, PreviousTITData, NextTITData,
                                                NextToNextTITData, CurrentTITData);
                                        }
                                    }
                                    else if (PreviousTITData != null && NextToNextTITData != null && NextToNextTITData.IsAlreadyCreated == false
                                        && NextTITData != null && NextTITData.IsAlreadyCreated == false && NextTITData.Geometry.IsSpiral)
                                    {

                                        // Case 3: when the entry after the spiral pair is still
                                        // unplaced too, the entry is only reported and stays
                                        // unplaced.
                                        Event.Log(Event.Type.Warning, "TIT Import", "TIT Import could not process the entity at station: "
                                            + CurrentTITData.Geometry.StartChainage);
                                        Event.Log(Event.Type.Warning, "TIT Import", "Creating three consecutive spirals is not currently supported.");
                                    }
                                    else if (PreviousTITData != null && PreviousTITData.IsAlreadyCreated == true
                                        && NextTITData == null)
                                    {

                                        // Case 4: a trailing spiral with nothing after it is hung
                                        // off its placed predecessor.
                                        AddLastEntityAsSpiral(alignment, PreviousTITData, CurrentTITData);

                                    }


                                }
                                catch
                                {
                                    // Any API failure, including the null spiral from case 1, is
                                    // logged with the entry's start chainage, and the loop goes on
                                    // with the next entry.
                                    Event.Log(Event.Type.Warning, "TIT Import", "TIT Import could not process the entity at station: "
                                        + CurrentTITData.Geometry.StartChainage);
                                }
                            }
                        }

                        // Leading spirals have no placed predecessor, so none of the cases above
                        // places them; they are attached backwards once the loop is done.
                        AddSpiralifFirst(Model.TITEntities.Collection, alignment);

                        try
                        {
                            // If setting the reference station throws, the failure is swallowed
                            // and the station is left as it was.
                            alignment.ReferencePointStation = Model.TITEntities.StartStation;
                        }
                        catch
                        {

                        }
                    }

                    // Folder placement runs even when no entries were given, as long as the name
                    // was set.
                    if (!string.IsNullOrEmpty(Model.AlignmentFolder))
                    {
                        FolderHelper.AddAlignmentToFolder(civilAlignment, Model.AlignmentFolder, ta);
                    }


                }

                return;
            }));
        }

        /// <summary>
        /// Adds spiral to the beginning of the file if it is ontain it
        /// </summary>
        /// <param name="Data"></param>

        /// <param name="alignment"></param>
        /// 
        private static void AddSpiralifFirst(List<TITNYLConverter.TITHelper.TITData> Data,Alignment alignment)
        {
            // Id of the entity the next spiral must precede; it becomes the id of each spiral as
            // it is created.
            int nextentityID = 0;
            // Stays true until a spiral succeeds, so after a failed first spiral the next one
            // still attaches to entity id 1.
            bool first = true;
            // Walks the spirals ahead of the first line or arc in reverse, so that each attaches
            // to the spiral created just after it. The first one attaches to entity id 1. The
            // reference point moves to each new start and ends at the earliest spiral.
            foreach (var e in Data.TakeWhile(d => d.Geometry.IsSpiral).Reverse())
            {
                try
                {
                    // Leading spirals already placed by a neighbour case are skipped.
                    if (e.Geometry.IsSpiral && !e.IsAlreadyCreated )
                    {
                        AlignmentCurve spiral;

                        if (first)
                        {
                            spiral = AddSpiralWithNextEntity(alignment, 1, e);
                        }
                        else
                        {
                            spiral = AddSpiralWithNextEntity(alignment, nextentityID, e);
                        }

                        alignment.ReferencePoint = spiral.StartPoint;
                        nextentityID = spiral.EntityId;

                        first = false;

                    }
                }
                catch
                {
                    Event.Log(Event.Type.Warning, "TIT Import", "TIT Import could not process the entity at station: "
                        + e.Geometry.StartChainage);
                }
            }

        }

        /// <summary>
        /// Builds one float clothoid placed before the entity with nextentityID, using the entry's
        /// start radius and length, and returns it as an AlignmentCurve.
        /// </summary>
        private static AlignmentCurve AddSpiralWithNextEntity(Alignment alignment,int nextentityID, TITNYLConverter.TITHelper.TITData e)
        {
            var next = (AlignmentCurve)alignment.Entities.EntityAtId(nextentityID);
            try
            {
                return alignment.Entities.AddFloatSpiral(e.Geometry.CivilStartRadius, e.Length,
                    nextentityID, e.Geometry.IsClockWise, SpiralType.Clothoid);
            }
            catch
            {
                // A failed spiral gives null. The caller then fails on spiral.StartPoint, and its
                // catch logs that entry and goes on.
                return null;
            }
        }


        /// <summary>
        /// Attaches a float clothoid after the placed predecessor, using the entry's end radius and
        /// length, and records it on the entry so it counts as placed.
        /// </summary>
        private AlignmentEntity AddLastEntityAsSpiral(Alignment alignment, TITHelper.TITData PreviousEntity, TITHelper.TITData CurrentEntity)
        {

            AlignmentEntity spiral = alignment.Entities.AddFloatSpiral(PreviousEntity.CivilAlignmentEntity.EntityId, CurrentEntity.Geometry.CivilEndRadius,
                CurrentEntity.Length, CurrentEntity.Geometry.IsClockWise, SpiralType.Clothoid);

            CurrentEntity.IsAlreadyCreated = true;
            CurrentEntity.CivilAlignmentEntity = spiral;

            return spiral;
        }

        /// <summary>
        /// Builds a spiral pair between two placed lines from the A values of both entries. The
        /// single returned entity is stored on both entries and both are marked placed, so the loop
        /// skips the second spiral.
        /// </summary>
        private AlignmentEntity AddTwoSpiralsBetweenTangents(Alignment alignment, TITHelper.TITData PreviousEntity, TITHelper.TITData NextEntity,
            TITHelper.TITData NextToNextEntity, TITHelper.TITData CurrentEntity)
        {

            AlignmentEntity spiral = alignment.Entities.AddFreeSSBetweenTangents(PreviousEntity.CivilAlignmentEntity.EntityId, NextToNextEntity.CivilAlignmentEntity.EntityId,
                CurrentEntity.Geometry.TransitionParam, NextEntity.Geometry.TransitionParam, SpiralParamType.AValue, false, SpiralType.Clothoid);

            CurrentEntity.IsAlreadyCreated = true;
            CurrentEntity.CivilAlignmentEntity = spiral;

            NextEntity.CivilAlignmentEntity = spiral;
            NextEntity.IsAlreadyCreated = true;

            return spiral;
        }



        /// <summary>
        /// Same pairing between two placed curves, where the API takes one ratio of the two A
        /// values instead of both.
        /// </summary>
        private AlignmentEntity AddTwoSpiralsBetweenCurves(Alignment alignment, TITHelper.TITData PreviousEntity, TITHelper.TITData NextEntity,
            TITHelper.TITData NextToNextEntity, TITHelper.TITData CurrentEntity)
        {

            // For example, A values of 200 and 100 give a ratio of 2.
            var ratio = CurrentEntity.Geometry.TransitionParam/ NextEntity.Geometry.TransitionParam;

            AlignmentEntity spiral = alignment.Entities.AddFreeSSBetweenCurves(PreviousEntity.CivilAlignmentEntity.EntityId, NextToNextEntity.CivilAlignmentEntity.EntityId,
                ratio, SpiralParamType.AValue, SpiralType.Clothoid);

            CurrentEntity.IsAlreadyCreated = true;
            CurrentEntity.CivilAlignmentEntity = spiral;

            NextEntity.CivilAlignmentEntity = spiral;
            NextEntity.IsAlreadyCreated = true;

            return spiral;
        }

        /// <summary>
        /// Fits one fixed clothoid from the predecessor's end toward the point where the
        /// predecessor's end tangent meets the next entity's start tangent extended backwards.
        /// Returns null and leaves the entry unplaced when no intersection is found.
        /// </summary>
        private AlignmentSpiral AddSpiralWhenNextEntityIsLineOrCurve(Alignment alignment, TITHelper.TITData PreviousEntity, 
            TITHelper.TITData NextEntity, TITHelper.TITData CurrentEntity)
        {
            AlignmentSpiral spiral = null;

            AlignmentEntity previousEntity = PreviousEntity.CivilAlignmentEntity;
            AlignmentEntity nextEntity = NextEntity.CivilAlignmentEntity;

            // Both directions pass through NormalizeAngle; the start direction of the next entity
            // is also turned by π, so its ray points back from its start toward the predecessor.
            double StartDirection = GetEndDirectionFromEntity(previousEntity);
            double EndDirection = GetStartDirectionFromEntity(nextEntity);

            Point3d FromPoint = GetEndPoint(previousEntity);
            Point3d ToPoint = GetStartPoint(nextEntity);
            
            // Math.Cos and Math.Sin read the converted angles as counterclockwise from +X, giving
            // unit vectors in the XY plane.
            Vector3d direction1 = new Vector3d(Math.Cos(StartDirection), Math.Sin(StartDirection), 0);
            Vector3d direction2 = new Vector3d(Math.Cos(EndDirection), Math.Sin(EndDirection), 0);

            // The 40-unit length only defines the construction lines; the intersection uses
            // ExtendBoth, so a point farther away is still found.
            double extensionLength = 40; 

            using Line line1 = new Line(FromPoint, FromPoint + direction1.MultiplyBy(extensionLength));
            using Line line2 = new Line(ToPoint, ToPoint + direction2.MultiplyBy(extensionLength));

            Point3d intersectionPoint = GetIntersectionPointExtended(line1, line2);

            // The origin is the no-intersection value of GetIntersectionPointExtended, so an
            // intersection exactly at the origin is also treated as none.
            if (intersectionPoint != Point3d.Origin)
            {
                spiral = alignment.Entities.AddFixedSpiral(previousEntity.EntityId, FromPoint, intersectionPoint, CurrentEntity.Geometry.CivilStartRadius,
                    CurrentEntity.Geometry.CivilEndRadius, CurrentEntity.Length, CurrentEntity.Geometry.IsClockWise, SpiralType.Clothoid);


                CurrentEntity.IsAlreadyCreated = true;
                CurrentEntity.CivilAlignmentEntity = spiral;
            }


            return spiral;
        }

        /// <summary>
        /// Places a fixed line from the entry's start, or the override, to its stored end point and
        /// marks the entry placed. An override equal to the origin, the default, counts as no
        /// override.
        /// </summary>
        private AlignmentEntity AddLine(Alignment alignment, TITHelper.TITData CurrentEntity, Point3d overrideStartPoint = default(Point3d))
        {
            Point3d startPoint = overrideStartPoint == Point3d.Origin ? CurrentEntity.Coordinates.StartPoint : overrideStartPoint;
            AlignmentEntity line = alignment.Entities.AddFixedLine(startPoint, CurrentEntity.Coordinates.EndPoint);
            CurrentEntity.IsAlreadyCreated = true;
            CurrentEntity.CivilAlignmentEntity = line;


            return line;
        }

        /// <summary>
        /// Arc version of AddLine, using the entry's start radius and turn direction; with an
        /// override the arc runs from the new start to the original end with that radius.
        /// </summary>
        private AlignmentEntity AddCurve(Alignment alignment, TITHelper.TITData CurrentEntity, Point3d overrideStartPoint = default(Point3d))
        {
            Point3d startPoint = overrideStartPoint == Point3d.Origin ? CurrentEntity.Coordinates.StartPoint : overrideStartPoint;

            AlignmentEntity arc = alignment.Entities.AddFixedCurve(startPoint, CurrentEntity.Coordinates.EndPoint, CurrentEntity.Geometry.CivilStartRadius, CurrentEntity.Geometry.IsClockWise);
            CurrentEntity.IsAlreadyCreated = true;
            CurrentEntity.CivilAlignmentEntity = arc;

            return arc;
        }

        /// <summary>
        /// Start point of a line, arc or spiral; any other entity type gives the origin.
        /// </summary>
        private Point3d GetStartPoint(AlignmentEntity Entity)
        {
            Point3d StartPoint = new Point3d();

            if (Entity is AlignmentLine Entity_AsLine)
            {
                StartPoint = Entity_AsLine.StartPoint.To3d();
            }
            else if (Entity is AlignmentArc Entity_AsArc)
            {
                StartPoint = Entity_AsArc.StartPoint.To3d();
            }
            else if (Entity is AlignmentSpiral Entity_AsSpiral)
            {
                StartPoint = Entity_AsSpiral.StartPoint.To3d();
            }

            return StartPoint;
        }

        /// <summary>
        /// End-point counterpart of GetStartPoint, also giving the origin for other types.
        /// </summary>
        private Point3d GetEndPoint(AlignmentEntity Entity)
        {

            Point3d EndPoint = new Point3d();

            if (Entity is AlignmentLine Entity_AsLine)
            {
                EndPoint = Entity_AsLine.EndPoint.To3d();
            }
            else if (Entity is AlignmentArc Entity_AsArc)
            {
                EndPoint = Entity_AsArc.EndPoint.To3d();
            }
            else if (Entity is AlignmentSpiral Entity_AsSpiral)
            {
                EndPoint = Entity_AsSpiral.EndPoint.To3d();
            }

            return EndPoint;
        }

        /// <summary>
        /// A line has one direction for both ends, while arcs and spirals give their end direction.
        /// Other types give 0, which converts to π/2.
        /// </summary>
        private double GetEndDirectionFromEntity(AlignmentEntity Entity)
        {
            double Direction = 0;

            if (Entity is AlignmentLine Entity_AsLine)
            {
                Direction = Entity_AsLine.Direction;
            }
            else if (Entity is AlignmentArc Entity_AsArc)
            {
                Direction = Entity_AsArc.EndDirection;
            }
            else if (Entity is AlignmentSpiral Entity_AsSpiral)
            {
                Direction = Entity_AsSpiral.EndDirection;
            }

            return NormalizeAngle(Direction);
        }

        /// <summary>
        /// Turned by π so the ray points backwards from the entity's start: a start direction of
        /// π/2 becomes -π/2, and NormalizeAngle turns that into π.
        /// </summary>
        private double GetStartDirectionFromEntity(AlignmentEntity Entity)
        {
            double Direction = 0;

            if (Entity is AlignmentLine Entity_AsLine)
            {
                Direction = Entity_AsLine.Direction;
            }
            else if (Entity is AlignmentArc Entity_AsArc)
            {
                Direction = Entity_AsArc.StartDirection;
            }
            else if (Entity is AlignmentSpiral Entity_AsSpiral)
            {
                Direction = Entity_AsSpiral.StartDirection;
            }

            return NormalizeAngle(Direction - Math.PI);
        }

        /// <summary>
        /// Computes π/2 minus the angle and wraps it once into [0, 2π): 3π/4 gives -π/4, plus 2π is
        /// 7π/4, and 0 gives π/2. Only one wrap is applied, so inputs more than a turn out of range
        /// stay outside it.
        /// </summary>
        public double NormalizeAngle(double angle)
        {

            double cadDirection = (Math.PI / 2) - angle;

            if (cadDirection >= 2 * Math.PI)
            {
                cadDirection -= 2 * Math.PI;
            }
            else if (cadDirection < 0)
            {
                cadDirection += 2 * Math.PI;
            }

            return cadDirection;
        }





        /// <summary>
        /// Appends an entity to model space inside its own wrapped transaction and registers it as
        /// newly created with that transaction.
        /// </summary>
        private void AddObjectToDrawing(Entity dbObject)
        {
            TransactionHelper.Wrap((ta =>
            {
                Database acCurDb = HostApplicationServices.WorkingDatabase;
                BlockTable acBlkTbl = ta.GetObject(acCurDb.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord acBlkTblRec = ta.GetObject(
                    acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                acBlkTblRec.AppendEntity(dbObject);
                ta.AddNewlyCreatedDBObject(dbObject, true);

                return;
            }));
        }

        /// <summary>
        /// Intersects both entities as if extended without limit and returns the first point found.
        /// No intersection, as with parallel lines, or any exception gives the origin.
        /// </summary>
        public Point3d GetIntersectionPointExtended(Entity E1, Entity E2)
        {
            try
            {
                Point3dCollection tmpPts = new Point3dCollection();
                E1.IntersectWith(E2, Intersect.ExtendBoth, tmpPts, IntPtr.Zero, IntPtr.Zero);
                if (tmpPts.Count > 0)
                    return tmpPts[0];
                else
                    return new Point3d();
            }
            catch
            {
                return new Point3d();
            }
        }






        #endregion
    }
}
