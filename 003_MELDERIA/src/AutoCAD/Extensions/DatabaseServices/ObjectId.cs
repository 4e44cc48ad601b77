using System;
using Autodesk.AutoCAD.DatabaseServices;

namespace AutoCAD.Extensions.DatabaseServices
{
    /// <summary>
    ///     An object id that names the type of the object it stands for. The default value is the null id.
    /// </summary>
    public struct ObjectId<T> : IEquatable<ObjectId<T>> where T : DBObject
    {
        private readonly ObjectId _id;

        public ObjectId(ObjectId id)
        {
            _id = id;
        }

        public bool IsNull => _id.IsNull;

        public static explicit operator ObjectId<T>(ObjectId id) => new ObjectId<T>(id);

        public static explicit operator ObjectId(ObjectId<T> id) => id._id;

        public bool Equals(ObjectId<T> other) => _id == other._id;

        public override bool Equals(object obj) => obj is ObjectId<T> other && Equals(other);

        public override int GetHashCode() => _id.GetHashCode();

        public override string ToString() => _id.ToString();
    }
}
