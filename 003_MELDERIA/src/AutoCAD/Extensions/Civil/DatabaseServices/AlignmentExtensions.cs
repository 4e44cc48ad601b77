using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;

namespace AutoCAD.Extensions.Civil.DatabaseServices
{
    public static class AlignmentExtensions
    {
        /// <summary>
        ///     The sub-entities of the compound entities (spiral-curve-spiral groups and the like), in entity order.
        ///     Lines, arcs and spirals are left out: they stand as entities of their own.
        /// </summary>
        public static IEnumerable<AlignmentSubEntity> GetSubEntities(this Alignment alignment) =>
            alignment.Entities
                .Where(e => !(e is AlignmentLine || e is AlignmentArc || e is AlignmentSpiral))
                .SelectMany(e => Enumerable.Range(0, e.SubEntityCount).Select(i => e[i]));

        /// <summary>
        ///     The point on the alignment at a raw station.
        /// </summary>
        public static Point2d PointLocation(this Alignment alignment, double station)
        {
            double easting = 0, northing = 0;
            alignment.PointLocation(station, 0, ref easting, ref northing);
            return new Point2d(easting, northing);
        }
    }
}
