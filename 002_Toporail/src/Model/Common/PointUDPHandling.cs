/*
 * Makes sure the Civil 3D document has a point UDP classification named ClassificationName, adding
 * it only when it is absent, so a second call leaves the collection unchanged.
 */
using Autodesk.Civil.ApplicationServices;

namespace Toporail.Model.Common
{
    public static class PointUDPHandling
    {
        public const string ClassificationName = "Toporail";

        /// <summary>
        /// Creates the "Toporail" point classification once.
        /// </summary>
        public static void CreateTopoRailClassification(CivilDocument doc)
        {
            if (!doc.PointUDPClassifications.Contains(ClassificationName))
            {
                doc.PointUDPClassifications.Add(ClassificationName);
            }
        }
    }
}
