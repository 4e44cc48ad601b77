/*
 * Estimates the start and end tangent directions of a spiral from its end points, radii and A
 * parameter, then intersects the two tangent lines to find their PI. Each call overwrites the
 * three properties, and PI_Point is null when the tangents are almost parallel.
 */
using System;
using Autodesk.AutoCAD.Geometry;
using AutoCAD.Extensions.Geometry;
using System.Runtime.CompilerServices;

namespace TITNYLConverter.TITHelper
{

    public class SpiralDirectionCalculator
    {
        public double DirStart { get; private set; }
        public double DirEnd { get; private set; }
        public Point3d? PI_Point { get; private set; }

        public void CalculateStartEndDirections(Point3d startPoint, Point3d endPoint, double startRadius, double endRadius, double spiralA, bool isClockwise)
        {
            double chordAngle = (startPoint - endPoint).GetAngle2d();

            // L = A²/|R|, used only for a positive radius: A = 100 and R = 200 give L = 50, while
            // a zero or negative radius gives 0.
            double fromSpiralLength = startRadius > 0 ? (spiralA * spiralA) / Math.Abs(startRadius) : 0;
            double toSpiralLength = endRadius > 0 ? (spiralA * spiralA) / Math.Abs(endRadius) : 0;

            // θ = L²/(2A²): with L = 50 and A = 100 this is 0.125 rad.
            double angleFrom = (fromSpiralLength * fromSpiralLength) / (2.0 * spiralA * spiralA);
            double angleTo = (toSpiralLength * toSpiralLength) / (2.0 * spiralA * spiralA);

            double dirStart = chordAngle;
            double dirEnd = chordAngle;

            double sign = isClockwise ? -1 : 1;

            dirStart -= sign * angleFrom;
            dirEnd += sign * angleTo;


            DirStart = NormalizeAngle(dirStart);
            DirEnd = NormalizeAngle(dirEnd);


            Vector3d directionStartVector = Vector3d.XAxis.RotateBy(DirStart, Vector3d.ZAxis);
            Vector3d directionEndVector = Vector3d.XAxis.RotateBy(DirEnd, Vector3d.ZAxis);
            Vector3d distVector = endPoint - startPoint;

            // Z part of the cross product of the two unit vectors, which is the sine of the angle
            // between them.
            double sinAlpha = directionStartVector.X * directionEndVector.Y - directionStartVector.Y * directionEndVector.X;

            if (Math.Abs(sinAlpha) < 1e-10)
            {
                PI_Point = null;
                return;
            }

            // Distance along the start direction to the crossing point, from Cramer's rule on
            // start + d1·u = end + d2·v.
            double d1 = (distVector.X * directionEndVector.Y - distVector.Y * directionEndVector.X) / sinAlpha;
            PI_Point = startPoint + directionStartVector.MultiplyBy(d1);
        }

        private double NormalizeAngle(double angle)
        {
            double TwoPi = 2 * Math.PI;
            // Maps the angle into [0, 2π): -0.5 becomes about 5.783.
            angle %= TwoPi;
            return angle < 0 ? angle + TwoPi : angle;
        }
    }

}
