/*
 * Turns a point group into its COGO point objects by looking up each of the group's point numbers
 * in the drawing's point collection.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;

namespace Toporail.Model.Common
{
    public static class CivilPoint
    {
        /// <summary>
        /// The group's points, opened in the caller's transaction.
        /// </summary>
        public static IEnumerable<CogoPoint> GetCogoPoints(PointGroup pointGroup)
        {
            CogoPointCollection points = CivilDocument.GetCivilDocument(pointGroup.Database).CogoPoints;
            // ToList opens every point now, while the caller's transaction is still live, rather
            // than later when the result is enumerated.
            return pointGroup.GetPointNumbers().Select(n => (CogoPoint)points.GetPointByPointNumber(n).GetObject(OpenMode.ForRead)).ToList();
        }
    }
}
