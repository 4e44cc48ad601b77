/*
 * Stores Toporail alignment metadata on Civil 3D alignments as an AEC property set and reads it
 * back. AddProperties creates the property set definition in the drawing once, with eleven
 * properties: two integer and nine text. Add looks up that definition, attaches a property set of
 * it to an alignment, and copies gauge, quality, project and phase values from a
 * HorizontalAlignment into it. GetExtendedProperties reads the same properties back into a
 * TopoRailObjectProjectInfo within the caller's transaction. AddProperties has to run before Add;
 * otherwise the lookup in Add yields a default ObjectId.
 */
using System;
using System.Collections.Specialized;
using Autodesk.Aec.DatabaseServices;
using Autodesk.Aec.PropertyData;
using Autodesk.Aec.PropertyData.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

using Civil = Autodesk.Civil.DatabaseServices;
using Aec = Autodesk.Aec.DatabaseServices;


namespace Toporail.Model.Common
{
    /// <summary>
    /// Static helpers only; the property names are shared string literals in AddProperties,
    /// AddPropertiesToAlignment and GetExtendedProperties, and the definition is found through
    /// propSetDefName.
    /// </summary>
    public class ToporailAlignmentExtendedDataProperties
    {
        /// <summary>
        /// Used as the dictionary record key when the definition is created, and compared with
        /// PropertySetDefinition.Name when it is looked up, written or read.
        /// </summary>
        public const string propSetDefName = "ToporailAlignment";

        /// <summary>
        /// The three steps must run in this order: the definition id is needed to attach the set,
        /// and the set must be attached before AddPropertiesToAlignment can find it on the
        /// alignment.
        /// </summary>
        public static void Add(ObjectId AlignmentID, HorizontalAlignment TopoRailObject)
        {
            ObjectId PropertySetID = GetPropertySetDefinitionID();
            ApplyPropertySetDefinition(AlignmentID, PropertySetID);
            AddPropertiesToAlignment(AlignmentID, TopoRailObject);
        }

        /// <summary>
        /// Scans every record in the drawing's property set definition dictionary and returns the
        /// id of the first whose Name equals propSetDefName. If none matches, the default ObjectId
        /// created at the start is returned unchanged.
        /// </summary>
        public static ObjectId GetPropertySetDefinitionID()
        {
            ObjectId PsetID = new ObjectId();
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            DictionaryPropertySetDefinitions dictPropSetDef = new DictionaryPropertySetDefinitions(db);

            TransactionHelper.Wrap(ta =>
            {
                foreach (ObjectId id in dictPropSetDef.Records)
                {
                    // A record that is not a PropertySetDefinition makes the as-cast yield null,
                    // so reading Name throws; the empty catch skips that record and the scan goes
                    // on.
                    try
                    {
                        if (((ta.GetObject(id, OpenMode.ForRead)) as PropertySetDefinition).Name == propSetDefName)
                        {
                            PsetID = id;
                            // The return leaves only the lambda, ending the scan; the result
                            // reaches the caller through the captured PsetID.
                            return;
                        }
                    }
                    catch
                    {
                    }
                }
            });

            return PsetID;
        }

        /// <summary>
        /// Opens the target object for write and adds to it a property set based on the given
        /// definition id.
        /// </summary>
        public static void ApplyPropertySetDefinition(ObjectId objectID, ObjectId PropertySetID)
        {
            TransactionHelper.Wrap(ta =>
            {
                PropertyDataServices.AddPropertySet(ta.GetObject(objectID, OpenMode.ForWrite), PropertySetID);
            });
        }

        /// <summary>
        /// Creates the definition only if the dictionary does not yet have propSetDefName. Any
        /// exception during creation is swallowed by the outer catch, so the caller gets no signal
        /// that nothing was added.
        /// </summary>
        public static void AddProperties()
        {
            TransactionHelper.Wrap(ta =>
            {

                try
                {
                    Document doc = Application.DocumentManager.MdiActiveDocument;
                    Database db = doc.Database;
                    DictionaryPropertySetDefinitions dictPropSetDef = new DictionaryPropertySetDefinitions(db);

                    // Because of this early return, later changes to the property list never reach
                    // drawings that already hold the definition.
                    if (dictPropSetDef.Has(propSetDefName, ta) == true)
                        return;

                    // These names are matched literally by the switch in AddPropertiesToAlignment
                    // and the if-chain in GetExtendedProperties. A rename must be made in all
                    // three places.
                    Tuple<string, DataType>[] propertyDefinitions = new Tuple<string, DataType>[] {
                Tuple.Create("Gauge", DataType.Text),
                Tuple.Create("Quality", DataType.Text),
                Tuple.Create("ProjectName", DataType.Text),
                Tuple.Create("ProjectDescription", DataType.Text),
                Tuple.Create("ProjectCreator", DataType.Text),
                Tuple.Create("PhaseConstructionNumber", DataType.Integer),
                Tuple.Create("PhaseConstructionDescription", DataType.Text),
                Tuple.Create("PhaseConstructionComment", DataType.Text),
                Tuple.Create("PhaseDemolitionNumber", DataType.Integer),
                Tuple.Create("PhaseDemolitionDescription", DataType.Text),
                Tuple.Create("PhaseDemolitionComment", DataType.Text),
            };

                    PropertySetDefinition def = new PropertySetDefinition();
                    def.SetToStandard(db);
                    def.SubSetDatabaseDefaults(db);
                    def.Description = "Property Set For Toporail Alignment";

                    StringCollection sc = new StringCollection();
                    def.SetAppliesToFilter(sc, false);

                    foreach (Tuple<string, DataType> param in propertyDefinitions)
                    {
                        PropertyDefinition tempPropertyDefinition = new PropertyDefinition();
                        tempPropertyDefinition.SetToStandard(db);
                        tempPropertyDefinition.SubSetDatabaseDefaults(db);
                        tempPropertyDefinition.Name = param.Item1;
                        tempPropertyDefinition.DataType = param.Item2;
                        // Integer properties start at 0 and text properties at an empty string. A
                        // fresh property set therefore holds these values until
                        // AddPropertiesToAlignment overwrites them.
                        if (param.Item2 == DataType.Integer)
                        {
                            tempPropertyDefinition.DefaultData = 0;
                        }
                        else if (param.Item2 == DataType.Text)
                        {
                            tempPropertyDefinition.DefaultData = "";
                        }

                        def.Definitions.Add(tempPropertyDefinition);
                    }


                    // The definition is first stored in the dictionary under propSetDefName, then
                    // registered with the transaction as a newly created object.
                    dictPropSetDef.AddNewRecord(propSetDefName, def);
                    ta.AddNewlyCreatedDBObject(def, true);

                }
                catch { }
            });
        }

        /// <summary>
        /// Finds the first property set on the alignment whose definition is named propSetDefName,
        /// then writes each defined property by matching its name in the switch. Names missing from
        /// the switch are left as they are, and the alignment is left untouched if no set matches.
        /// </summary>
        public static void AddPropertiesToAlignment(ObjectId AlignmentID, HorizontalAlignment TopoRailObject)
        {
            TransactionHelper.Wrap(ta =>
            {
                Civil.Alignment alignment = (Civil.Alignment)ta.GetObject(AlignmentID, OpenMode.ForWrite);
                ObjectIdCollection propertySetIDs = PropertyDataServices.GetPropertySets(alignment);
                foreach (ObjectId propertySetID in propertySetIDs)
                {
                    PropertySet propertySet = (ta.GetObject(propertySetID, OpenMode.ForWrite, false)) as PropertySet;
                    PropertySetDefinition propertySetDef = ta.GetObject(propertySet.PropertySetDefinition, OpenMode.ForWrite) as PropertySetDefinition;
                    if (propertySetDef.Name == propSetDefName)
                    {
                        foreach (PropertyDefinition prop in propertySetDef.Definitions)
                        {
                            int id = propertySet.PropertyNameToId(prop.Name);
                            object value = propertySet.GetAt(id);

                            switch (prop.Name)
                            {
                                // With PhaseConstruction null, nothing is written, so the property
                                // keeps its earlier value, 0 on a new set. Only an exception while
                                // writing makes the catch store 0.
                                case "PhaseConstructionNumber":
                                    try
                                    {
                                        if (TopoRailObject.PhaseConstruction != null)
                                        {
                                            propertySet.SetAt(id, TopoRailObject.PhaseConstruction.Number);
                                        }
                                    }
                                    catch
                                    {
                                        propertySet.SetAt(id, 0);
                                    }
                                    break;
                                case "PhaseDemolitionNumber":
                                    try
                                    {
                                        if (TopoRailObject.PhaseDemolition != null)
                                        {
                                            propertySet.SetAt(id, TopoRailObject.PhaseDemolition.Number);
                                        }
                                    }
                                    catch
                                    {
                                        propertySet.SetAt(id, 0);
                                    }
                                    break;
                                // If ProjectInfo is null, the NullReferenceException is swallowed
                                // and ProjectName keeps its previous value; the same applies to
                                // ProjectDescription and ProjectCreator below.
                                case "ProjectName":
                                    try
                                    {
                                        propertySet.SetAt(id, TopoRailObject.ProjectInfo.Name);
                                    }
                                    catch { }
                                    break;
                                case "Gauge":
                                    try
                                    {
                                        propertySet.SetAt(id, TopoRailObject.Gauge);
                                    }
                                    catch { }
                                    break;
                                case "Quality":
                                    try
                                    {
                                        propertySet.SetAt(id, TopoRailObject.Quality);
                                    }
                                    catch { }
                                    break;

                                case "ProjectDescription":
                                    try
                                    {
                                        propertySet.SetAt(id, TopoRailObject.ProjectInfo.Description);
                                    }
                                    catch { }
                                    break;
                                case "ProjectCreator":
                                    try
                                    {
                                        propertySet.SetAt(id, TopoRailObject.ProjectInfo.Creator);
                                    }
                                    catch { }
                                    break;

                                // Description and comment values are written only when the phase
                                // object is present; unlike the number cases, their catch blocks
                                // write no fallback.
                                case "PhaseConstructionDescription":
                                    try
                                    {
                                        if (TopoRailObject.PhaseConstruction != null)
                                        {
                                            propertySet.SetAt(id, TopoRailObject.PhaseConstruction.Description);
                                        }
                                    }
                                    catch { }
                                    break;
                                case "PhaseDemolitionDescription":
                                    try
                                    {
                                        if (TopoRailObject.PhaseDemolition != null)
                                        {
                                            propertySet.SetAt(id, TopoRailObject.PhaseDemolition.Description);
                                        }
                                    }
                                    catch { }
                                    break;
                                case "PhaseConstructionComment":
                                    try
                                    {
                                        if (TopoRailObject.PhaseConstruction != null)
                                        {
                                            propertySet.SetAt(id, TopoRailObject.PhaseConstruction.Comment);
                                        }
                                    }
                                    catch { }
                                    break;

                                case "PhaseDemolitionComment":
                                    try
                                    {
                                        if (TopoRailObject.PhaseDemolition != null)
                                        {
                                            propertySet.SetAt(id, TopoRailObject.PhaseDemolition.Comment);
                                        }
                                    }
                                    catch { }
                                    break;
                            }
                        }
                        // Stops after the first matching set, so any further set of the same
                        // definition on the alignment is not updated.
                        return;

                    }
                }
            });
        }

        /// <summary>
        /// Runs inside the caller's transaction and opens the alignment and its property sets for
        /// write there. Properties that are missing or fail to convert leave the constructor's
        /// values in the returned TopoRailObjectProjectInfo.
        /// </summary>
        public static TopoRailObjectProjectInfo GetExtendedProperties(ObjectId AlignmentID, Transaction ta)
        {
            TopoRailObjectProjectInfo TopoRailprojectInfo = new TopoRailObjectProjectInfo();
            Civil.Alignment alignment = (Civil.Alignment)ta.GetObject(AlignmentID, OpenMode.ForWrite);
            ObjectIdCollection propertySetIDs = PropertyDataServices.GetPropertySets(alignment);
            foreach (ObjectId propertySetID in propertySetIDs)
            {
                PropertySet propertySet = (ta.GetObject(propertySetID, OpenMode.ForWrite, false)) as PropertySet;
                PropertySetDefinition propertySetDef = ta.GetObject(propertySet.PropertySetDefinition, OpenMode.ForWrite) as PropertySetDefinition;
                // No return follows a match here, so if several sets of this definition were
                // attached, values from the last one visited win.
                if (propertySetDef.Name == propSetDefName)
                {
                    foreach (PropertyDefinition prop in propertySetDef.Definitions)
                    {
                        int id = propertySet.PropertyNameToId(prop.Name);
                        object value = propertySet.GetAt(id);

                        if (prop.Name == "Gauge")
                        {
                            try
                            {
                                // Uses ToString rather than Convert.ToString. A null value throws
                                // here and is swallowed, leaving Gauge at whatever the constructor
                                // set.
                                TopoRailprojectInfo.Gauge = value.ToString();
                            }
                            catch { }
                            continue;
                        }

                        // Convert.ToString turns a null value into an empty string instead of
                        // throwing, so from here on a missing value overwrites the field with "".
                        if (prop.Name == "Quality")
                        {
                            try
                            {
                                TopoRailprojectInfo.Quality = Convert.ToString(value);
                            }
                            catch { }
                            continue;
                        }
                        if (prop.Name == "ProjectName")
                        {
                            try
                            {
                                TopoRailprojectInfo.ProjectName = Convert.ToString(value);
                            }
                            catch { }
                            continue;
                        }
                        if (prop.Name == "ProjectDescription")
                        {
                            try
                            {
                                TopoRailprojectInfo.ProjectDescription = Convert.ToString(value);
                            }
                            catch { }
                            continue;
                        }
                        if (prop.Name == "ProjectCreator")
                        {
                            try
                            {
                                TopoRailprojectInfo.ProjectCreator = Convert.ToString(value);
                            }
                            catch { }
                            continue;
                        }
                        // Phase numbers are first kept as strings on the info object and turned
                        // into integers only after the loop; for example, a stored 7 becomes "7"
                        // here.
                        if (prop.Name == "PhaseConstructionNumber")
                        {
                            try
                            {
                                TopoRailprojectInfo.PhaseConstructionNumber = Convert.ToString(value);
                            }
                            catch { }
                            continue;
                        }
                        if (prop.Name == "PhaseConstructionDescription")
                        {
                            try
                            {
                                // If the info object's PhaseConstruction is null, this assignment
                                // throws and is swallowed, and the description is lost; the same
                                // holds for the other phase fields below.
                                TopoRailprojectInfo.PhaseConstruction.Description = Convert.ToString(value);
                            }
                            catch { }
                            continue;
                        }
                        if (prop.Name == "PhaseConstructionComment")
                        {
                            try
                            {
                                TopoRailprojectInfo.PhaseConstruction.Comment = Convert.ToString(value);
                            }
                            catch { }
                            continue;
                        }
                        if (prop.Name == "PhaseDemolitionNumber")
                        {
                            try
                            {
                                TopoRailprojectInfo.PhaseDemolitionNumber = Convert.ToString(value);
                            }
                            catch { }
                            continue;
                        }
                        if (prop.Name == "PhaseDemolitionDescription")
                        {
                            try
                            {
                                TopoRailprojectInfo.PhaseDemolition.Description = Convert.ToString(value);
                            }
                            catch { }
                            continue;
                        }
                        if (prop.Name == "PhaseDemolitionComment")
                        {
                            try
                            {
                                TopoRailprojectInfo.PhaseDemolition.Comment = Convert.ToString(value);
                            }
                            catch { }

                            continue;
                        }
                    }
                }
            }

            // Finishes the conversion begun in the loop: "7" becomes 7 on
            // PhaseConstruction.Number. A null or empty string skips the conversion. This code is
            // outside any try, so a non-numeric string makes Convert.ToInt32 throw to the caller.
            if (!string.IsNullOrEmpty(TopoRailprojectInfo.PhaseConstructionNumber))
            {
                TopoRailprojectInfo.PhaseConstruction.Number = Convert.ToInt32(TopoRailprojectInfo.PhaseConstructionNumber);
            }
            // Same conversion for the demolition phase; a null PhaseDemolition here would also
            // throw to the caller, since no catch surrounds it.
            if (!string.IsNullOrEmpty(TopoRailprojectInfo.PhaseDemolitionNumber))
            {
                TopoRailprojectInfo.PhaseDemolition.Number = Convert.ToInt32(TopoRailprojectInfo.PhaseDemolitionNumber);
            }

            return TopoRailprojectInfo;
        }
    }
}
