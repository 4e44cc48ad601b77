// Stand-in for the host's Autodesk.AutoCAD.DatabaseServices: an in-memory drawing with only the
// members the add-ins call. Transactions hand out the live objects; nothing is written to a file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public struct ObjectId : IEquatable<ObjectId>
    {
        private static long lastHandle;
        private readonly long handle;

        public static readonly ObjectId Null = new ObjectId();

        private ObjectId(Database database, long handle) { Database = database; this.handle = handle; }

        internal static ObjectId Next(Database database) => new ObjectId(database, System.Threading.Interlocked.Increment(ref lastHandle));

        public Database Database { get; }
        public bool IsNull => handle == 0;
        public bool Equals(ObjectId other) => handle == other.handle;
        public override bool Equals(object obj) => obj is ObjectId other && Equals(other);
        public override int GetHashCode() => handle.GetHashCode();
        public static bool operator ==(ObjectId a, ObjectId b) => a.Equals(b);
        public static bool operator !=(ObjectId a, ObjectId b) => !a.Equals(b);
        public override string ToString() => $"({handle})";

        /// <summary>Opens the object in the top transaction, which the stand-in's live objects need not.</summary>
        public DBObject GetObject(OpenMode mode) => Database.GetObject(this);
    }

    public class ObjectIdCollection : List<ObjectId>
    {
    }

    public enum OpenMode { ForRead, ForWrite }

    public enum Intersect { OnBothOperands, ExtendThis, ExtendArgument, ExtendBoth }

    public enum FindFileHint { Default }

    public enum FileOpenMode { OpenForReadAndReadShare }

    public class DBObject : IDisposable
    {
        public ObjectId ObjectId { get; internal set; }
        public Database Database => ObjectId.Database;

        public void Dispose()
        {
        }
    }

    public class Entity : DBObject
    {
        public virtual void IntersectWith(Entity entityPointer, Intersect intersectType, Point3dCollection points, IntPtr thisGraphicSystemMarker, IntPtr otherGraphicSystemMarker)
        {
            // Every pair but two lines throws in this stub, where AutoCAD intersects curves of all
            // kinds.
            throw new NotSupportedException("The stand-in intersects lines only.");
        }
    }

    public class Line : Entity
    {
        public Line(Point3d pointer1, Point3d pointer2) { StartPoint = pointer1; EndPoint = pointer2; }
        public Point3d StartPoint { get; set; }
        public Point3d EndPoint { get; set; }

        /// <summary>Intersects two lines in the XY plane; the extend mode says which of them may be extended.</summary>
        public override void IntersectWith(Entity entityPointer, Intersect intersectType, Point3dCollection points, IntPtr thisGraphicSystemMarker, IntPtr otherGraphicSystemMarker)
        {
            if (!(entityPointer is Line other)) { base.IntersectWith(entityPointer, intersectType, points, thisGraphicSystemMarker, otherGraphicSystemMarker); return; }
            Vector3d d1 = EndPoint - StartPoint, d2 = other.EndPoint - other.StartPoint, w = other.StartPoint - StartPoint;
            double denominator = d1.X * d2.Y - d1.Y * d2.X;
            if (Math.Abs(denominator) < 1e-12) return;
            double t = (w.X * d2.Y - w.Y * d2.X) / denominator;
            double u = (w.X * d1.Y - w.Y * d1.X) / denominator;
            bool thisFree = intersectType == Intersect.ExtendThis || intersectType == Intersect.ExtendBoth;
            bool otherFree = intersectType == Intersect.ExtendArgument || intersectType == Intersect.ExtendBoth;
            if ((thisFree || (t >= 0 && t <= 1)) && (otherFree || (u >= 0 && u <= 1)))
            {
                points.Add(StartPoint + d1.MultiplyBy(t));
            }
        }
    }

    public class LayerTableRecord : DBObject
    {
        public string Name { get; set; }
    }

    public class LayerTable : DBObject, IEnumerable<ObjectId>
    {
        private readonly List<ObjectId> records = new List<ObjectId>();

        /// <summary>
        /// A record whose name is already in the table is added again in this stub, and the table
        /// need not be open for write; AutoCAD throws for a duplicate layer name.
        /// </summary>
        public ObjectId Add(LayerTableRecord record)
        {
            records.Add(Database.AddObject(record));
            return record.ObjectId;
        }

        public IEnumerator<ObjectId> GetEnumerator() => records.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class BlockTableRecord : DBObject, IEnumerable<ObjectId>
    {
        public const string ModelSpace = "*Model_Space";
        private readonly List<ObjectId> entities = new List<ObjectId>();

        /// <summary>
        /// The entity joins the drawing at once and the record need not be open for write; in
        /// AutoCAD a new entity also has to go through AddNewlyCreatedDBObject, which here only
        /// adds what is not yet in the drawing.
        /// </summary>
        public ObjectId AppendEntity(Entity entity)
        {
            entities.Add(Database.AddObject(entity));
            return entity.ObjectId;
        }

        public IEnumerator<ObjectId> GetEnumerator() => entities.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class BlockTable : DBObject
    {
        internal readonly Dictionary<string, ObjectId> Records = new Dictionary<string, ObjectId>(StringComparer.OrdinalIgnoreCase);
        public ObjectId this[string key] => Records[key];
    }

    public class Database : IDisposable
    {
        private readonly Dictionary<ObjectId, DBObject> objects = new Dictionary<ObjectId, DBObject>();

        /// <summary>A default drawing holds layer "0" and the model space block.</summary>
        public Database(bool buildDefaultDrawing, bool noDocument)
        {
            TransactionManager = new TransactionManager(this);
            var layers = new LayerTable();
            LayerTableId = AddObject(layers);
            var blocks = new BlockTable();
            BlockTableId = AddObject(blocks);
            // A default drawing here holds only layer 0 and model space, not the paper space and
            // standard styles that AutoCAD builds; without it, LayerZero stays null and looking up
            // model space throws.
            if (buildDefaultDrawing)
            {
                LayerZero = layers.Add(new LayerTableRecord { Name = "0" });
                blocks.Records[BlockTableRecord.ModelSpace] = AddObject(new BlockTableRecord());
            }
        }

        public TransactionManager TransactionManager { get; }
        public ObjectId LayerTableId { get; }
        public ObjectId BlockTableId { get; }
        public ObjectId LayerZero { get; }
        /// <summary>
        /// Always layer 0 and read-only in this stub, where AutoCAD's current layer can be read and
        /// set.
        /// </summary>
        public ObjectId Clayer => LayerZero;
        public DatabaseSummaryInfo SummaryInfo { get; set; } = new DatabaseSummaryInfoBuilder().ToDatabaseSummaryInfo();

        /// <summary>The stand-in has no reader for the host's drawing format.</summary>
        public void ReadDwgFile(string fileName, FileOpenMode mode, bool allowCPConversion, string password)
        {
            if (!File.Exists(fileName)) throw new FileNotFoundException("eFileNotFound", fileName);
            throw new NotSupportedException("The stand-in reads no drawing files.");
        }

        internal ObjectId AddObject(DBObject dbObject)
        {
            if (dbObject.ObjectId.IsNull)
            {
                dbObject.ObjectId = ObjectId.Next(this);
                objects.Add(dbObject.ObjectId, dbObject);
            }
            return dbObject.ObjectId;
        }

        internal DBObject GetObject(ObjectId id)
        {
            if (!objects.TryGetValue(id, out var dbObject))
                throw new ArgumentException($"No object {id} in this drawing.", nameof(id));
            return dbObject;
        }

        /// <summary>The entities of model space, as the host keeps its drawable objects there.</summary>
        internal IEnumerable<DBObject> ModelSpaceObjects =>
            ((BlockTableRecord)GetObject(((BlockTable)GetObject(BlockTableId))[BlockTableRecord.ModelSpace])).Select(GetObject);

        public void Dispose()
        {
        }
    }

    public class TransactionManager
    {
        private readonly Database database;
        internal TransactionManager(Database database) { this.database = database; }

        public Transaction StartTransaction() => new Transaction(this, database);

        /// <summary>Nothing is drawn by the stand-in.</summary>
        public void QueueForGraphicsFlush()
        {
        }
    }

    /// <summary>Transactions may nest; objects are live, so Commit has nothing to copy back.</summary>
    public class Transaction : IDisposable
    {
        private readonly Database database;

        internal Transaction(TransactionManager manager, Database database) { TransactionManager = manager; this.database = database; }

        public TransactionManager TransactionManager { get; }

        /// <summary>
        /// The open mode is ignored: any object opens, and one opened for read can still be
        /// changed, where AutoCAD throws on writing to an object not open for write.
        /// </summary>
        public DBObject GetObject(ObjectId id, OpenMode mode) => database.GetObject(id);

        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased) => database.GetObject(id);

        public void AddNewlyCreatedDBObject(DBObject obj, bool add)
        {
            if (add) database.AddObject(obj);
        }

        public void Commit()
        {
        }

        /// <summary>
        /// Disposing without Commit keeps every change in this stub, where AutoCAD aborts the
        /// transaction and undoes its changes.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>The drawing's properties; the stand-in keeps only the custom ones.</summary>
    public class DatabaseSummaryInfo
    {
        internal DatabaseSummaryInfo(IDictionary customProperties) { CustomProperties = customProperties; }
        internal IDictionary CustomProperties { get; }
    }

    public class DatabaseSummaryInfoBuilder
    {
        public DatabaseSummaryInfoBuilder() { }
        public DatabaseSummaryInfoBuilder(DatabaseSummaryInfo info) { CustomPropertyTable = new Hashtable(info.CustomProperties); }

        public IDictionary CustomPropertyTable { get; } = new Hashtable();

        public DatabaseSummaryInfo ToDatabaseSummaryInfo() => new DatabaseSummaryInfo(new Hashtable(CustomPropertyTable));
    }

    public class HostApplicationServices
    {
        private static Database workingDatabase;

        public static HostApplicationServices Current { get; } = new HostApplicationServices();

        /// <summary>The active document's database unless one was set.</summary>
        public static Database WorkingDatabase
        {
            get => workingDatabase ?? ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument?.Database;
            set => workingDatabase = value;
        }

        /// <summary>Finds a file by its path; the stand-in has no support paths to search.</summary>
        public string FindFile(string fileName, Database database, FindFileHint hint)
        {
            if (!File.Exists(fileName)) throw new FileNotFoundException("eFileNotFound", fileName);
            return Path.GetFullPath(fileName);
        }
    }
}
