// Stand-in for the host's Autodesk.AutoCAD.Geometry: only the members the add-ins call.
using System;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.Geometry
{
    public struct Point2d : IEquatable<Point2d>
    {
        public Point2d(double x, double y) { X = x; Y = y; }
        public double X { get; }
        public double Y { get; }
        public double GetDistanceTo(Point2d point) => Math.Sqrt((X - point.X) * (X - point.X) + (Y - point.Y) * (Y - point.Y));
        public Vector2d GetVectorTo(Point2d point) => new Vector2d(point.X - X, point.Y - Y);
        public static Point2d operator +(Point2d p, Vector2d v) => new Point2d(p.X + v.X, p.Y + v.Y);
        /// <summary>
        /// As with Point3d, this stub compares coordinates exactly, where AutoCAD's == operator on
        /// points allows the global tolerance.
        /// </summary>
        public bool Equals(Point2d other) => X == other.X && Y == other.Y;
        public override bool Equals(object obj) => obj is Point2d other && Equals(other);
        public override int GetHashCode() => HashCode.Combine(X, Y);
        public static bool operator ==(Point2d a, Point2d b) => a.Equals(b);
        public static bool operator !=(Point2d a, Point2d b) => !a.Equals(b);
        public override string ToString() => $"({X},{Y})";
    }

    public struct Point3d : IEquatable<Point3d>
    {
        public static readonly Point3d Origin = new Point3d(0, 0, 0);
        public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        /// <summary>
        /// Equality compares coordinates exactly in this stub, unlike AutoCAD, whose == operator on
        /// points compares within the global tolerance, so two points a rounding error apart are
        /// unequal here.
        /// </summary>
        public bool Equals(Point3d other) => X == other.X && Y == other.Y && Z == other.Z;
        public override bool Equals(object obj) => obj is Point3d other && Equals(other);
        public override int GetHashCode() => HashCode.Combine(X, Y, Z);
        public static bool operator ==(Point3d a, Point3d b) => a.Equals(b);
        public static bool operator !=(Point3d a, Point3d b) => !a.Equals(b);
        public static Point3d operator +(Point3d p, Vector3d v) => new Point3d(p.X + v.X, p.Y + v.Y, p.Z + v.Z);
        public static Vector3d operator -(Point3d a, Point3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public Point3d Add(Vector3d vector) => this + vector;
        public double DistanceTo(Point3d point) => Math.Sqrt((X - point.X) * (X - point.X) + (Y - point.Y) * (Y - point.Y) + (Z - point.Z) * (Z - point.Z));
        public override string ToString() => $"({X},{Y},{Z})";
    }

    public struct Vector2d
    {
        public Vector2d(double x, double y) { X = x; Y = y; }
        public double X { get; }
        public double Y { get; }
        public Vector2d GetNormal() => new Vector2d(X / Math.Sqrt(X * X + Y * Y), Y / Math.Sqrt(X * X + Y * Y));
        public static Vector2d operator *(Vector2d v, double factor) => new Vector2d(v.X * factor, v.Y * factor);
    }

    public struct Vector3d
    {
        public static readonly Vector3d XAxis = new Vector3d(1, 0, 0);
        public static readonly Vector3d ZAxis = new Vector3d(0, 0, 1);
        public Vector3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public Vector3d MultiplyBy(double factor) => new Vector3d(X * factor, Y * factor, Z * factor);

        /// <summary>Rotates counter-clockwise about the given axis (Rodrigues' formula).</summary>
        public Vector3d RotateBy(double angle, Vector3d axis)
        {
            double n = Math.Sqrt(axis.X * axis.X + axis.Y * axis.Y + axis.Z * axis.Z);
            double kx = axis.X / n, ky = axis.Y / n, kz = axis.Z / n;
            double cos = Math.Cos(angle), sin = Math.Sin(angle), dot = kx * X + ky * Y + kz * Z;
            return new Vector3d(
                X * cos + (ky * Z - kz * Y) * sin + kx * dot * (1 - cos),
                Y * cos + (kz * X - kx * Z) * sin + ky * dot * (1 - cos),
                Z * cos + (kx * Y - ky * X) * sin + kz * dot * (1 - cos));
        }
    }

    public class Point3dCollection : List<Point3d>
    {
    }
}
