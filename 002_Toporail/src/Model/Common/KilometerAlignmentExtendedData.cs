/*
 * Keeps kilometre data on Civil 3D alignments in an AEC property set. One call adds the set's
 * definition to the working drawing, another attaches the set to an alignment and writes the
 * values, and a third reads them back. The definition must exist before values are written,
 * because writing looks it up by name. FindSet is the shared lookup from an alignment to its
 * attached set.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using Autodesk.Aec.PropertyData;
using Autodesk.Aec.PropertyData.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace Toporail.Model.Common
{
    /// <summary>
    /// The "ToporailKilometerAlignment" property set, which marks a kilometre alignment and holds
    /// its kilometre line and axis.
    /// </summary>
    public static class KilometerAlignmentExtendedData
    {
        /// <summary>
        /// The name is the only key: the definition record, and every set found on an alignment,
        /// are matched by it.
        /// </summary>
        public const string propSetDefName = "ToporailKilometerAlignment";

        /// <summary>
        /// Creates the definition in the working drawing once.
        /// </summary>
        public static void AddKilometerAlignmentProperties()
        {
            TransactionHelper.Wrap(ta =>
            {
                Database db = HostApplicationServices.WorkingDatabase;
                var dictPropSetDef = new DictionaryPropertySetDefinitions(db);
                // Returning when a definition of this name exists makes repeat calls add nothing,
                // and an existing definition is kept even if its properties differ.
                if (dictPropSetDef.Has(propSetDefName, ta)) return;

                var def = new PropertySetDefinition();
                def.SetToStandard(db);
                def.SubSetDatabaseDefaults(db);
                def.Description = "Property Set For Toporail Kilometer Alignment";
                def.SetAppliesToFilter(new StringCollection(), false);
                // Kline is an integer defaulting to 0 and Kaxis is text defaulting to empty; these
                // names are the keys that AddKilometerValues and GetKilometerValues look up.
                foreach (var (name, dataType, defaultData) in new[] { ("Kline", DataType.Integer, (object)0), ("Kaxis", DataType.Text, "") })
                {
                    var property = new PropertyDefinition();
                    property.SetToStandard(db);
                    property.SubSetDatabaseDefaults(db);
                    property.Name = name;
                    property.DataType = dataType;
                    property.DefaultData = defaultData;
                    def.Definitions.Add(property);
                }
                // The definition is added under its name and then registered with the transaction,
                // as every new database object must be.
                dictPropSetDef.AddNewRecord(propSetDefName, def);
                ta.AddNewlyCreatedDBObject(def, true);
            });
        }

        /// <summary>
        /// Attaches the set to the alignment and writes the values; the definition must exist.
        /// </summary>
        public static void AddKilometerValues(ObjectId alignmentId, KilometerValues values)
        {
            TransactionHelper.Wrap(ta =>
            {
                var dictPropSetDef = new DictionaryPropertySetDefinitions(HostApplicationServices.WorkingDatabase);
                // First throws InvalidOperationException when no definition has this name.
                ObjectId definitionId = dictPropSetDef.Records.First(id => ((PropertySetDefinition)ta.GetObject(id, OpenMode.ForRead)).Name == propSetDefName);
                DBObject alignment = ta.GetObject(alignmentId, OpenMode.ForWrite);
                PropertyDataServices.AddPropertySet(alignment, definitionId);
                // The newly attached set is found by its definition name; Value throws if FindSet
                // finds none.
                var propertySet = (PropertySet)ta.GetObject(FindSet(ta, alignment).Value, OpenMode.ForWrite);
                propertySet.SetAt(propertySet.PropertyNameToId("Kline"), values.Kline);
                propertySet.SetAt(propertySet.PropertyNameToId("Kaxis"), values.Kaxis);
            });
        }

        /// <summary>
        /// The alignment's kilometre values, or null when it carries no such set.
        /// </summary>
        public static KilometerValues GetKilometerValues(Transaction ta, ObjectId alignmentId)
        {
            // A null id from FindSet tells an alignment without the set apart from one carrying 0
            // and empty values.
            ObjectId? setId = FindSet(ta, ta.GetObject(alignmentId, OpenMode.ForRead));
            if (setId is null) return null;
            var propertySet = (PropertySet)ta.GetObject(setId.Value, OpenMode.ForRead);
            // Convert turns a null stored value into 0 or an empty string instead of throwing.
            return new KilometerValues
            {
                Kline = Convert.ToInt32(propertySet.GetAt(propertySet.PropertyNameToId("Kline"))),
                Kaxis = Convert.ToString(propertySet.GetAt(propertySet.PropertyNameToId("Kaxis"))),
            };
        }

        /// <summary>
        /// Opens every property set on the object, and that set's definition, to compare names.
        /// Casting to ObjectId? makes FirstOrDefault yield null when nothing matches, rather than
        /// ObjectId.Null.
        /// </summary>
        private static ObjectId? FindSet(Transaction ta, DBObject alignment) =>
            PropertyDataServices.GetPropertySets(alignment).Cast<ObjectId>()
                .Where(id => ((PropertySetDefinition)ta.GetObject(((PropertySet)ta.GetObject(id, OpenMode.ForRead)).PropertySetDefinition, OpenMode.ForRead)).Name == propSetDefName)
                .Select(id => (ObjectId?)id).FirstOrDefault();
    }

    /// <summary>
    /// A kilometre alignment's kilometre line and axis, as the @KILB line carries them.
    /// </summary>
    public class KilometerValues
    {
        public int Kline { get; set; }
        public string Kaxis { get; set; }
    }
}
