namespace Syleto.Import.CivilHelper;

using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

public class GeometryHelper {
    /// <summary>
    /// Angles are in radians, turned counterclockwise about Z from the X axis; the result is where
    /// the two tangent lines cross.
    /// </summary>
    public static Point3d GetPIPoint(Point3d StartPoint, double StartAngle, Point3d EndPoint, double EndAngle, double ApproximateLength) {
        // get start and end point, build line through each point along its angle, with the approximate length to both sides
        var PointVector = Vector3d.XAxis;
        PointVector = PointVector.RotateBy(StartAngle, Vector3d.ZAxis);
        // Each line runs ApproximateLength to both sides of its point, for example 50 gives a
        // 100-unit line centred on the point.
        var StartVectorPositive = PointVector.MultiplyBy(ApproximateLength);
        PointVector = Vector3d.XAxis;
        PointVector = PointVector.RotateBy(StartAngle, Vector3d.ZAxis);
        var StartVectorNegative = PointVector.MultiplyBy(-ApproximateLength);

        Point3d StartLineStart = StartPoint.Add(StartVectorPositive);
        Point3d StartLineEnd = StartPoint.Add(StartVectorNegative);
        using var StartLine = new Line(StartLineStart, StartLineEnd);

        PointVector = Vector3d.XAxis;
        PointVector = PointVector.RotateBy(EndAngle, Vector3d.ZAxis);
        var EndVectorPositive = PointVector.MultiplyBy(ApproximateLength);
        PointVector = Vector3d.XAxis;
        PointVector = PointVector.RotateBy(EndAngle, Vector3d.ZAxis);
        var EndVectorNegative = PointVector.MultiplyBy(-ApproximateLength);

        Point3d EndLineStart = EndPoint.Add(EndVectorPositive);
        Point3d EndLineEnd = EndPoint.Add(EndVectorNegative);
        using var EndLine = new Line(EndLineStart, EndLineEnd);

        // Lines are extended when intersecting, so the length only needs to be nonzero; StartPoint
        // picks the nearest crossing.
        return GetIntersectionPoint(EndLine, StartLine, StartPoint);
    }

    /// <summary>
    /// With IsCloseTo the crossing nearest PointToCompare is returned, otherwise the farthest.
    /// Lines that do not cross, such as parallel ones, throw.
    /// </summary>
    public static Point3d GetIntersectionPoint(Entity E1, Entity E2, Point3d PointToCompare, bool IsCloseTo = true) {
        try {
            double Distance = 0;
            var P3dCol = new Point3dCollection();
            E1.IntersectWith(E2, Intersect.ExtendBoth, P3dCol, IntPtr.Zero, IntPtr.Zero);
            var points = new List<Point3d>();
            foreach (Point3d point3d in P3dCol) {
                points.Add(point3d);
            }

            if (IsCloseTo) {
                // With no crossings, such as parallel lines, Min throws, and so does this method.
                Distance = points.Select(i => i.DistanceTo(PointToCompare)).Min();
            } else if (!IsCloseTo) {
                Distance = points.Select(i => i.DistanceTo(PointToCompare)).Max();
            }

            // Exact equality holds because each distance comes from the same calculation as the
            // chosen value.
            return points.Where(i => i.DistanceTo(PointToCompare) == Distance).FirstOrDefault();
        } catch (Exception e) {
            throw new InvalidOperationException("The lines do not cross.", e);
        }
    }
}
