using System;
using Autodesk.AutoCAD.Geometry;

namespace AutoCAD.Extensions.Geometry
{
    public static class GeometryExtensions
    {
        /// <summary>
        ///     The point in the XY plane, at Z = 0.
        /// </summary>
        public static Point3d To3d(this Point2d point) => new Point3d(point.X, point.Y, 0);

        /// <summary>
        ///     The point projected on the XY plane.
        /// </summary>
        public static Point2d To2d(this Point3d point) => new Point2d(point.X, point.Y);

        /// <summary>
        ///     The angle of the vector in the XY plane, counter-clockwise from the X axis, in (-π, π].
        /// </summary>
        public static double GetAngle2d(this Vector3d vector) => Math.Atan2(vector.Y, vector.X);
    }
}
