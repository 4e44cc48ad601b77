// Stand-in for the host's Civil 3D API: documents, styles, folders and the event log, with only the
// members the add-ins call. Alignments and profiles are in Alignments.cs and Profiles.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;

namespace Autodesk.Civil
{
    public enum SpiralType { Clothoid }

    /// <summary>Named as the add-ins call it: AA is the spiral's A value.</summary>
    public enum SpiralParamType { AA, Length }

    public enum SpiralDirectionType { DirectionLeft, DirectionRight }
}

namespace Autodesk.Civil.ApplicationServices
{
    public class CivilDocument
    {
        private static readonly ConditionalWeakTable<Database, CivilDocument> documents = new ConditionalWeakTable<Database, CivilDocument>();

        private CivilDocument(Database database) { Styles = new StylesRoot(database); }

        public StylesRoot Styles { get; }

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
    }

    public class AlignmentStyle : StyleBase { }
    public class AlignmentLabelSetStyle : StyleBase { }
    public class ProfileStyle : StyleBase { }
    public class ProfileLabelSetStyle : StyleBase { }

    /// <summary>A style collection; a new drawing holds one "Standard" style in each, as a template does.</summary>
    public class StyleCollection<T> : IEnumerable<ObjectId> where T : StyleBase, new()
    {
        private readonly Database database;
        private readonly List<ObjectId> ids = new List<ObjectId>();

        internal StyleCollection(Database database)
        {
            this.database = database;
            Add("Standard");
        }

        public ObjectId this[int index] => ids[index];

        public ObjectId Add(string name)
        {
            ids.Add(database.AddObject(new T { Name = name }));
            return ids[ids.Count - 1];
        }

        public IEnumerator<ObjectId> GetEnumerator() => ids.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class StylesRoot
    {
        internal StylesRoot(Database database)
        {
            AlignmentStyles = new StyleCollection<AlignmentStyle>(database);
            ProfileStyles = new StyleCollection<ProfileStyle>(database);
            LabelSetStyles = new LabelSetStylesRoot(database);
        }

        public StyleCollection<AlignmentStyle> AlignmentStyles { get; }
        public StyleCollection<ProfileStyle> ProfileStyles { get; }
        public LabelSetStylesRoot LabelSetStyles { get; }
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
        public enum Type { Information, Warning, Error, ErrorMessage }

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
