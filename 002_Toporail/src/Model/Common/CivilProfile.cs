using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;

namespace Toporail.Model.Common
{
    public static class CivilProfile
    {
        /// <summary>
        /// A layout profile, or none at all: an alignment without a profile is written without one.
        /// </summary>
        public static bool IsAllowedProfile(ObjectId profileId, Transaction ta) =>
            profileId.IsNull || ta.GetObject(profileId, OpenMode.ForRead) is Profile { ProfileType: ProfileType.FG };

        public static List<ProfileEntity> SortEntities(ProfileEntityCollection entities) => entities.OrderBy(e => e.StartStation).ToList();
    }
}
