// Stand-in for the host's AEC property data (property set definitions and the property sets on
// objects): only the members the add-ins call. Definitions live in a per-drawing dictionary; the
// sets attached to an object are kept beside it.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.CompilerServices;
using Autodesk.Aec.PropertyData.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Aec.DatabaseServices
{
    /// <summary>A named dictionary of records, one per drawing and kind.</summary>
    public abstract class Dictionary
    {
        private static readonly ConditionalWeakTable<Database, Dictionary<string, ObjectId>> perDrawing = new ConditionalWeakTable<Database, Dictionary<string, ObjectId>>();
        private readonly Database database;

        protected Dictionary(Database database) { this.database = database; }

        private Dictionary<string, ObjectId> Entries => perDrawing.GetOrCreateValue(database);

        public IEnumerable<ObjectId> Records => Entries.Values.ToList();

        public bool Has(string name, Transaction transaction) => Entries.ContainsKey(name);

        public void AddNewRecord(string name, DBObject record)
        {
            if (Has(name, null)) throw new ArgumentException($"A record named '{name}' exists.", nameof(name));
            if (record is PropertySetDefinition definition) definition.Name = name;
            Entries.Add(name, database.AddObject(record));
        }
    }
}

namespace Autodesk.Aec.PropertyData
{
    public enum DataType { Integer, Real, Text, TrueFalse }
}

namespace Autodesk.Aec.PropertyData.DatabaseServices
{
    public class DictionaryPropertySetDefinitions : Aec.DatabaseServices.Dictionary
    {
        public DictionaryPropertySetDefinitions(Database database) : base(database) { }
    }

    public class PropertySetDefinition : DBObject
    {
        public string Name { get; internal set; }
        public string Description { get; set; }
        public List<PropertyDefinition> Definitions { get; } = new List<PropertyDefinition>();

        /// <summary>
        /// Empty in this stub, so the definition keeps only what the caller sets on it; in the
        /// host, this call fills in the standard default settings.
        /// </summary>
        public void SetToStandard(Database database)
        {
        }

        public void SubSetDatabaseDefaults(Database database)
        {
        }

        /// <summary>The stand-in attaches sets to any object, whatever the filter.</summary>
        public void SetAppliesToFilter(StringCollection appliesTo, bool appliesToAll)
        {
        }
    }

    public class PropertyDefinition
    {
        public string Name { get; set; }
        public DataType DataType { get; set; }
        public object DefaultData { get; set; }

        /// <summary>
        /// This is also empty here, so the property keeps only what the caller sets; in the host,
        /// this call gives the property its standard defaults.
        /// </summary>
        public void SetToStandard(Database database)
        {
        }

        public void SubSetDatabaseDefaults(Database database)
        {
        }
    }

    /// <summary>The values of one definition on one object, by the definition's property order.</summary>
    public class PropertySet : DBObject
    {
        private readonly List<PropertyDefinition> definitions;
        private readonly object[] values;

        internal PropertySet(ObjectId definitionId, PropertySetDefinition definition)
        {
            PropertySetDefinition = definitionId;
            definitions = definition.Definitions;
            values = definitions.Select(d => d.DefaultData).ToArray();
        }

        public ObjectId PropertySetDefinition { get; }

        public int PropertyNameToId(string name)
        {
            int id = definitions.FindIndex(d => d.Name == name);
            return id >= 0 ? id : throw new ArgumentException($"No property '{name}' in this set.", nameof(name));
        }

        public object GetAt(int id) => values[id];

        /// <summary>The value is kept in the property's data type, as the host converts it.</summary>
        public void SetAt(int id, object value) =>
            values[id] = definitions[id].DataType == DataType.Integer ? Convert.ToInt32(value) : definitions[id].DataType == DataType.Text ? Convert.ToString(value) : value;
    }

    public static class PropertyDataServices
    {
        private static readonly ConditionalWeakTable<DBObject, ObjectIdCollection> sets = new ConditionalWeakTable<DBObject, ObjectIdCollection>();

        public static void AddPropertySet(DBObject dbObject, ObjectId propertySetDefinitionId)
        {
            if (!((propertySetDefinitionId.IsNull ? null : dbObject.Database.GetObject(propertySetDefinitionId)) is PropertySetDefinition definition))
                throw new ArgumentException("No property set definition given.", nameof(propertySetDefinitionId));
            var propertySet = new PropertySet(propertySetDefinitionId, definition);
            sets.GetOrCreateValue(dbObject).Add(dbObject.Database.AddObject(propertySet));
        }

        public static ObjectIdCollection GetPropertySets(DBObject dbObject)
        {
            var ids = new ObjectIdCollection();
            ids.AddRange(sets.GetOrCreateValue(dbObject));
            return ids;
        }
    }
}
