// Stand-in for the host's Civil 3D API: documents, styles, folders and the event log, with only the
// members the add-ins call. Alignments and profiles are in Alignments.cs and Profiles.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;

namespace Autodesk.Civil
{
    /// <summary>
    /// Each Database gets one CivilDocument, made on first request and held in a weak table, which
    /// builds the style collections (each seeded with "Standard"), the COGO point list and the
    /// "_All Points" group that reads that same list. Styles, groups and folders go through
    /// Database.AddObject, points into model space, and all are looked up again by ObjectId.
    /// </summary>
    public enum SpiralType { Clothoid }

    public enum StyleConflictResolverType { Override, Ignore, Rename }

    public enum CantPivotMethodType { LowSideRail = 3074, HighSideRail = 3075, CenterBaseline = 3079 }

    public enum SuperelevationCriticalStationType { Manual }

    public enum SuperelevationAttainmentRegionType { AllRegion }
}

namespace Autodesk.Civil.ApplicationServices
{
    public class CivilDocument
    {
        private static readonly ConditionalWeakTable<Database, CivilDocument> documents = new ConditionalWeakTable<Database, CivilDocument>();

        private CivilDocument(Database database)
        {
            Styles = new StylesRoot(database);
            CogoPoints = new CogoPointCollection(database);
            PointGroups = new PointGroupCollection(database, CogoPoints);
        }

        public StylesRoot Styles { get; }
        public CogoPointCollection CogoPoints { get; }
        public PointGroupCollection PointGroups { get; }
        public UDPClassificationCollection PointUDPClassifications { get; } = new UDPClassificationCollection();

        public static CivilDocument GetCivilDocument(Database database) => documents.GetValue(database, db => new CivilDocument(db));
    }

    public static class CivilApplication
    {
        public static CivilDocument ActiveDocument =>
            CivilDocument.GetCivilDocument(AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database);
    }
}

namespace Autodesk.Civil.DatabaseServices.Styles
{
    public class StyleBase : DBObject
    {
        public string Name { get; set; }

        /// <summary>Styles come from another drawing, which the stand-in cannot read.</summary>
        public static void ExportTo(ObjectIdCollection objectIds, Database destinationDatabase, StyleConflictResolverType resolver) =>
            throw new NotSupportedException("The stand-in reads no drawing files to copy styles from.");
    }

    public class PointStyle : StyleBase { }
    public class LabelStyle : StyleBase { }

    public class AlignmentStyle : StyleBase { }
    public class AlignmentLabelSetStyle : StyleBase { }
    public class ProfileStyle : StyleBase { }
    public class ProfileLabelSetStyle : StyleBase { }

    /// <summary>A style collection, looked up by index or by name.</summary>
    public abstract class StyleCollectionBase : IEnumerable<ObjectId>
    {
        private protected readonly Database database;
        private protected readonly List<ObjectId> ids = new List<ObjectId>();

        private protected StyleCollectionBase(Database database) { this.database = database; }

        public ObjectId this[int index] => ids[index];

        public ObjectId this[string name] => ids.FirstOrDefault(id => ((StyleBase)database.GetObject(id)).Name == name) is var id && !id.IsNull ? id
            : throw new ArgumentException($"No style named '{name}'.", nameof(name));

        public bool Contains(string name) => ids.Any(id => ((StyleBase)database.GetObject(id)).Name == name);

        public IEnumerator<ObjectId> GetEnumerator() => ids.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A new drawing holds one "Standard" style in each collection, as a template does.</summary>
    public class StyleCollection<T> : StyleCollectionBase where T : StyleBase, new()
    {
        internal StyleCollection(Database database) : base(database)
        {
            Add("Standard");
        }

        public ObjectId Add(string name)
        {
            ids.Add(database.AddObject(new T { Name = name }));
            return ids[ids.Count - 1];
        }
    }

    public class StylesRoot
    {
        internal StylesRoot(Database database)
        {
            AlignmentStyles = new StyleCollection<AlignmentStyle>(database);
            ProfileStyles = new StyleCollection<ProfileStyle>(database);
            LabelSetStyles = new LabelSetStylesRoot(database);
            PointStyles = new StyleCollection<PointStyle>(database);
            LabelStyles = new LabelStylesRoot(database);
        }

        public StyleCollection<AlignmentStyle> AlignmentStyles { get; }
        public StyleCollection<ProfileStyle> ProfileStyles { get; }
        public LabelSetStylesRoot LabelSetStyles { get; }
        public StyleCollection<PointStyle> PointStyles { get; }
        public LabelStylesRoot LabelStyles { get; }
    }

    public class LabelStylesRoot
    {
        internal LabelStylesRoot(Database database) { PointLabelStyles = new LabelStylesPointRoot(database); }
        public LabelStylesPointRoot PointLabelStyles { get; }
    }

    public class LabelStylesPointRoot
    {
        internal LabelStylesPointRoot(Database database) { LabelStyles = new StyleCollection<LabelStyle>(database); }
        public StyleCollection<LabelStyle> LabelStyles { get; }
    }

    public class LabelSetStylesRoot
    {
        internal LabelSetStylesRoot(Database database)
        {
            AlignmentLabelSetStyles = new StyleCollection<AlignmentLabelSetStyle>(database);
            ProfileLabelSetStyles = new StyleCollection<ProfileLabelSetStyle>(database);
        }

        public StyleCollection<AlignmentLabelSetStyle> AlignmentLabelSetStyles { get; }
        public StyleCollection<ProfileLabelSetStyle> ProfileLabelSetStyles { get; }
    }
}

namespace Autodesk.Civil.DatabaseServices
{
    /// <summary>The Civil event log, kept in memory.</summary>
    public class Event
    {
        public enum Type { Information, Warning, Error }

        public static List<string> Entries { get; } = new List<string>();

        public static void Log(Type type, string source, string message) => Entries.Add($"{type} {source}: {message}");
    }

    /// <summary>A Prospector folder: named sub-folders and the entities placed in it.</summary>
    public class Folder : DBObject
    {
        private readonly Dictionary<string, ObjectId> folders = new Dictionary<string, ObjectId>();
        private readonly ObjectIdCollection entities = new ObjectIdCollection();

        public ObjectId GetFolder(string name) => folders.TryGetValue(name, out var id) ? id : ObjectId.Null;

        public ObjectId CreateFolder(string name)
        {
            folders.Add(name, Database.AddObject(new Folder()));
            return folders[name];
        }

        public void AddEntity(ObjectId entityId) => entities.Add(entityId);

        public ObjectIdCollection GetEntityIds() => entities;
    }

    /// <summary>A COGO point in model space.</summary>
    public class CogoPoint : Entity
    {
        private uint pointNumber;

        /// <summary>As the host does, a number that another point of the drawing holds is refused.</summary>
        public uint PointNumber
        {
            get => pointNumber;
            set
            {
                if (!ObjectId.IsNull && ApplicationServices.CivilDocument.GetCivilDocument(Database).CogoPoints.Any(id => id != ObjectId && ((CogoPoint)Database.GetObject(id)).PointNumber == value))
                    throw new ArgumentException($"Point number {value} is in use.", nameof(value));
                pointNumber = value;
            }
        }

        public string RawDescription { get; set; }
        public double Easting { get; set; }
        public double Northing { get; set; }
        public double Elevation { get; set; }
        public ObjectId StyleId { get; set; }
        public ObjectId LabelStyleId { get; set; }
    }

    public class CogoPointCollection : IEnumerable<ObjectId>
    {
        private readonly Database database;
        private readonly List<ObjectId> ids = new List<ObjectId>();

        internal CogoPointCollection(Database database) { this.database = database; }

        /// <summary>The point takes the next free point number.</summary>
        public ObjectId Add(Point3d location, string description, bool useNextPointNumSetting)
        {
            // useNextPointNumSetting is ignored: the number is always one more than the highest in
            // use (1 in an empty drawing, 8 after points 3 and 7), whereas in Civil 3D the flag
            // chooses how the new point's number is taken.
            uint number = ids.Select(id => ((CogoPoint)database.GetObject(id)).PointNumber).DefaultIfEmpty(0u).Max() + 1;
            var modelSpace = (BlockTableRecord)database.GetObject(((BlockTable)database.GetObject(database.BlockTableId))[BlockTableRecord.ModelSpace]);
            ids.Add(modelSpace.AppendEntity(new CogoPoint { PointNumber = number, RawDescription = description, Easting = location.X, Northing = location.Y, Elevation = location.Z }));
            return ids[ids.Count - 1];
        }

        public ObjectId GetPointByPointNumber(uint pointNumber) =>
            ids.FirstOrDefault(id => ((CogoPoint)database.GetObject(id)).PointNumber == pointNumber) is var id && !id.IsNull ? id
            : throw new ArgumentException($"No point {pointNumber}.", nameof(pointNumber));

        public IEnumerator<ObjectId> GetEnumerator() => ids.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>The stand-in keeps the group every drawing has, "_All Points", which holds every point.</summary>
    public class PointGroup : DBObject
    {
        private readonly CogoPointCollection points;

        internal PointGroup(CogoPointCollection points) { this.points = points; }

        public string Name { get; internal set; }

        public uint[] GetPointNumbers() => points.Select(id => ((CogoPoint)Database.GetObject(id)).PointNumber).ToArray();
    }

    public class PointGroupCollection : IEnumerable<ObjectId>
    {
        private readonly Database database;
        private readonly List<ObjectId> ids = new List<ObjectId>();

        internal PointGroupCollection(Database database, CogoPointCollection points)
        {
            this.database = database;
            ids.Add(database.AddObject(new PointGroup(points) { Name = "_All Points" }));
        }

        public ObjectId this[string name] => ids.FirstOrDefault(id => ((PointGroup)database.GetObject(id)).Name == name) is var id && !id.IsNull ? id
            : throw new ArgumentException($"No point group named '{name}'.", nameof(name));

        public IEnumerator<ObjectId> GetEnumerator() => ids.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A point user-defined-property classification.</summary>
    public class UDPClassification
    {
        public string Name { get; internal set; }
    }

    public class UDPClassificationCollection : IEnumerable<UDPClassification>
    {
        private readonly List<UDPClassification> items = new List<UDPClassification>();

        public bool Contains(string name) => items.Any(c => c.Name == name);

        public UDPClassification Add(string name)
        {
            if (Contains(name)) throw new ArgumentException($"A classification named '{name}' exists.", nameof(name));
            items.Add(new UDPClassification { Name = name });
            return items[items.Count - 1];
        }

        public IEnumerator<UDPClassification> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class FolderUtil
    {
        private static readonly ConditionalWeakTable<Database, Dictionary<AlignmentType, ObjectId>> roots = new ConditionalWeakTable<Database, Dictionary<AlignmentType, ObjectId>>();

        public static ObjectId GetAlignmentRootFolder(AlignmentType aType, Database database)
        {
            var folders = roots.GetOrCreateValue(database ?? throw new ArgumentNullException(nameof(database)));
            if (!folders.TryGetValue(aType, out var id))
            {
                folders[aType] = id = database.AddObject(new Folder());
            }
            return id;
        }
    }
}
