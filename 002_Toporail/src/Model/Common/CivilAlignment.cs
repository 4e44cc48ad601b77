using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;

namespace Toporail.Model.Common
{
    public static class CivilAlignment
    {
        /// <summary>
        /// Only an alignment with geometry has anything to write.
        /// </summary>
        public static bool IsAllowedAlignment(ObjectId alignmentId, Transaction ta) =>
            ta.GetObject(alignmentId, OpenMode.ForRead) is Alignment alignment && alignment.Entities.Count != 0;
    }
}
