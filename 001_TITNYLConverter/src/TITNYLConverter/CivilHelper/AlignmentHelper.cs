/*
 * Gathers the line, spiral and arc entities of an alignment into a list ordered by start station.
 */
namespace TITNYLConverter.CivilHelper
{
    using System.Collections.Generic;
    using System.Linq;
    using Autodesk.Civil.DatabaseServices;

    public class AlignmentHelper
    {

        /// <summary>
        /// Sorts an AlignmentEntityCollection by Station
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        public static List<AlignmentCurve> GetSortedEntities(AlignmentEntityCollection collection)
        {
            var sorted = new List<AlignmentCurve>();

            foreach(var item in collection)
            {
                // Entities of any other type are skipped, and an empty collection gives an empty
                // list.
                if (item is AlignmentLine || item is AlignmentSpiral || item is AlignmentArc)
                {
                    sorted.Add((AlignmentCurve)item);
                }
            }

            // If ordering by StartStation throws, the list is returned unordered, in collection
            // order, and the exception goes no further.
            try
            {
                sorted = sorted.OrderBy(AlignmentCurve => AlignmentCurve.StartStation).ToList();
            }
            catch
            {
                return sorted;
            }
                

            return sorted;
        }
    }
}
