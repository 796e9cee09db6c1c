/*
 * Exports event feature classes and three metadata tables from a file geodatabase into one XML
 * document, stored as the single entry of a zip archive. BuildXML drives the run. It reads
 * settings and record totals from a Hashtable, opens the zip entry and an XmlTextWriter over it,
 * and writes the header through addHeader. It then writes event records, either for a chosen
 * subset of layers or for the layers listed in HEM_EVENT_TABLES, followed by the metadata lists,
 * and addFooter closes the remaining elements. The helpers share the writer, progressCount and
 * featType, and AbortOperation is polled between layers and records. A cancel or error deletes the
 * partial file, and the finally block resets the per-run fields so the object can run again.
 */
using System;
using System.Collections;
using ESRI.ArcGIS.Geodatabase;
using System.Xml;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.DataSourcesGDB;
using System.Reflection;

using ICSharpCode.SharpZipLib.Zip;

namespace HEM2XML
{
    partial class BuildXmlFile
    {
        /// <summary>
        /// Signature of Progress handlers: a percentage from calcProgressValue and a message passed
        /// as userState.
        /// </summary>
        public delegate void ProcessEventHandler(int percentProgress, object userState);

        public event ProcessEventHandler Progress;

        /// <summary>
        /// Unpacks ProgressEventArgs into the two delegate arguments; when no handler is attached
        /// the report is dropped.
        /// </summary>
        public virtual void OnProgressChange(ProgressEventArgs e)
        {
            if (Progress != null)
                Progress(e.Progress, e.Message);
        }

        /// <summary>
        /// Passed by ref to every helper, so all of them append to the one document in the zip
        /// entry.
        /// </summary>
        private XmlTextWriter writer;
        private ZipOutputStream zipOs;
        /// <summary>
        /// Caller-supplied check, polled after each layer and before each event or metadata record;
        /// a true result throws UserCancelException.
        /// </summary>
        Func<Boolean> AbortOperation { get; set; }
        /// <summary>
        /// Type ("Area", "Line" or "Point") of the event list currently open, or "" before any
        /// list; addEvent reads it to decide whether to close a list and open a new one.
        /// </summary>
        private string featType = "";
        /// <summary>
        /// In the subset path these three counts are the lengths of the subset lists. In the
        /// whole-file path they are incremented once per layer written. Within BuildXML they are
        /// only tested against zero.
        /// </summary>
        private int areaLayerBeforeCount;
        private int lineLayerBeforeCount;
        private int pointLayerBeforeCount;
        /// <summary>
        /// Sum of the six record totals; the denominator in calcProgressValue.
        /// </summary>
        private int totalrecords;
        /// <summary>
        /// Records written so far, counted across events and metadata rows; incremented after each
        /// progress report.
        /// </summary>
        private int progressCount;
        /// <summary>
        /// True when the cycle year text is "INLINE"; addEvent then writes Cycle_Year, Start_Date
        /// and End_Date from each feature.
        /// </summary>
        private Boolean useInlineValues = true;
        /// <summary>
        /// Written into the header's start_date and end_date properties; BuildXML sets both before
        /// addHeader runs.
        /// </summary>
        private string startDate = "";
        private string endDate = "";
        /// <summary>
        /// Both COM objects are released in BuildXML's finally block.
        /// </summary>
        private IWorkspace wrkspc;
        private IWorkspaceFactory2 workspaceFactory;
        FileStream fs;
        /// <summary>
        /// The subset path appends "_subset" to these three table names, and the finally block
        /// restores them; without the restore, a second subset run would search for names ending
        /// "_subset_subset".
        /// </summary>
        private string f2mTableName = "HEMFeatureToMetadata";
        private string metTableName = "HEMMetadata";
        private string scTableName = "HEMSourceCitation";


        /// <summary>
        /// The abort callback is stored once and used for every later BuildXML call.
        /// </summary>
        public BuildXmlFile(Func<Boolean> abortOperation)
        {
            AbortOperation = abortOperation;
        }

        /// <summary>
        /// Reads text fields, the six record totals, "subset", the three subset lists and
        /// "workspace" from hshtble. It writes the archive to fsName, and reports failure or cancel
        /// through Progress rather than by throwing. Only the record totals are read before the try
        /// block.
        /// </summary>
        public void BuildXML(Hashtable hshtble, string fsName)
        {
            // Field names double as element names, and each record's elements are written in the
            // order of these arrays.
            string[] evt2MetaList = { "Permanent_Identifier", "Meta_ProcessID" };
            string[] metaList = { "Meta_ProcessID", "ProcessDescription", "ProcessDate", "AttributeAccuracyReport", 
                                    "LogicalConsistencyReport", "CompletenessReport", "HorizPositionalAccuracyReport", 
                                    "VertPositionalAccuracyReport", "MetadataStandardName", "MetadataStandardVersion", "MetadataDate", "DatasetCredit", 
                                    "ContactOrganization", "AddressType", "Address", "City", "StateOrProvince", "PostalCode", 
                                    "ContactVoiceTelephone", "ContactInstructions", "ContactEmailAddress" };
            string[] SrcList = { "Source_DatasetID", "Title", "SourceCitationAbbreviation", "Originator", "PublicationDate", "BeginningDate",
                                 "EndingDate", "SourceContribution", "SourceScaleDenominator", "TypeOfSourceMedia", "CalendarDate", "SourceCurrentnessReference", "Meta_ProcessID" };

            // These casts run before the try block, so a missing or non-int total throws to the
            // caller. Example: 10 points, 5 lines, 0 areas, 3 links, 2 metadata rows and 1
            // citation give 21.
            totalrecords = (int)hshtble["point_event_total"] + (int)hshtble["line_event_total"] + (int)hshtble["area_event_total"] +
                (int)hshtble["evt2meta_total"] + (int)hshtble["metadata_total"] + (int)hshtble["source_citation_total"];

            // "INLINE" means dates travel on each event, so the header dates are passed through
            // unchanged.
            if ((string)hshtble["txtCycleYear"] == "INLINE")
            {
                useInlineValues = true;
                startDate = (string)hshtble["txtStartDate"];
                endDate = (string)hshtble["txtEndDate"];
            }
            else
            {
                useInlineValues = false;
                // Otherwise the dates are normalised to yyyy-MM-dd, parsed with the current
                // culture. Text that does not parse is kept as typed instead of stopping the
                // export.
                try
                {
                    startDate = Convert.ToDateTime((string)hshtble["txtStartDate"]).ToString("yyyy-MM-dd");
                    endDate = Convert.ToDateTime((string)hshtble["txtEndDate"]).ToString("yyyy-MM-dd");
                }
                catch
                {
                    startDate = (string)hshtble["txtStartDate"];
                    endDate = (string)hshtble["txtEndDate"];
                }
            }

            try
            {
                // FileMode.Create makes the target file or empties the one already there, so no
                // bytes of an older file are left after the zip.
                fs = new FileStream(fsName, FileMode.Create);
                zipOs = new ZipOutputStream(fs);
                // The entry name is the file-name part of txtTitle, minus its last four
                // characters, plus ".xml". For example, "events.zip" becomes "events.xml". A title
                // shorter than four characters throws inside the try and ends the run through the
                // catch block.
                ZipEntry zipEntry = new ZipEntry((Path.GetFileName((((string)hshtble["txtTitle"]).Substring(0, ((string)hshtble["txtTitle"]).Length - 4)) + ".xml")));
                // Level 9 is the strongest compression setting of the zip stream.
                zipOs.SetLevel(9);
                // Keeps the archive in the classic zip format, with no Zip64 extensions.
                zipOs.UseZip64 = ICSharpCode.SharpZipLib.Zip.UseZip64.Off;
                zipOs.PutNextEntry(zipEntry);
                writer = new XmlTextWriter(zipOs, new System.Text.UTF8Encoding(false)); // Suppress byte order marker... ARCGIS DOES NOT LIKE IT!!!!

                // addHeader leaves hdr:Document, hdr:Payload and EPAEvents open; addFooter later
                // closes those three.
                addHeader(ref writer, hshtble);

                IEnumDataset dsetEnum;
                IDataset dset;

                // Subset path: layer names come from the three lists and are written area, then
                // line, then point. Layers of one type are consecutive, so addEvent opens each
                // type's list once.
                if ((string)hshtble["subset"] == "Y")
                {
                    workspaceFactory = new FileGDBWorkspaceFactoryClass();
                    // The workspace path comes from the "workspace" key; the second argument is
                    // the window handle passed to OpenFromFile.
                    wrkspc = workspaceFactory.OpenFromFile((string)hshtble["workspace"], 0);
                    ArrayList pointLayerArr = (ArrayList)hshtble["ptSubsetArrList"];
                    // These counts come from the list lengths, so a name with no matching layer is
                    // still counted.
                    pointLayerBeforeCount = pointLayerArr.Count;
                    ArrayList lineLayerArr = (ArrayList)hshtble["lnSubsetArrList"];
                    lineLayerBeforeCount = lineLayerArr.Count;
                    ArrayList areaLayerArr = (ArrayList)hshtble["aSubsetArrList"];
                    areaLayerBeforeCount = areaLayerArr.Count;
                    f2mTableName = f2mTableName + "_subset";
                    metTableName = metTableName + "_subset";
                    scTableName = scTableName + "_subset";

                    if (areaLayerBeforeCount > 0)
                    {
                        foreach (string layerSubsetName in areaLayerArr)
                        {
                            // A name with no matching feature class gives null and is skipped
                            // without a message.
                            FeatureLayer hem_event = GetHemEvent(wrkspc, layerSubsetName);
                            if (hem_event != null)
                            {
                                addEvent(ref writer, "Area", hem_event, layerSubsetName);
                                // Set only after addEvent returns, because addEvent compares the
                                // new type with the previous one.
                                featType = "Area";

                                // After each layer, as inside a layer in addEvent, a cancel throws
                                // UserCancelException, which ends the run through the catch block
                                // that deletes the partial file.
                                if (AbortOperation())
                                {
                                    throw new UserCancelException("Process cancelled.");
                                }
                            }
                        }
                    }

                    if (lineLayerBeforeCount > 0)
                    {
                        foreach (string layerSubsetName in lineLayerArr)
                        {
                            FeatureLayer hem_event = GetHemEvent(wrkspc, layerSubsetName);
                            if (hem_event != null)
                            {
                                addEvent(ref writer, "Line", hem_event, layerSubsetName);
                                featType = "Line";

                                if (AbortOperation())
                                {
                                    throw new UserCancelException("Process cancelled.");
                                }
                            }
                        }
                    }

                    if (pointLayerBeforeCount > 0)
                    {
                        foreach (string layerSubsetName in pointLayerArr)
                        {
                            FeatureLayer hem_event = GetHemEvent(wrkspc, layerSubsetName);
                            if (hem_event != null)
                            {
                                addEvent(ref writer, "Point", hem_event, layerSubsetName);
                                featType = "Point";

                                if (AbortOperation())
                                {
                                    throw new UserCancelException("Process cancelled.");
                                }
                            }
                        }
                    }
                }
                else // NO SUBSET, DEFAULT TO WHOLE FILE (ALL HEM EVENT DATASETS
                {
                    workspaceFactory = new FileGDBWorkspaceFactoryClass();
                    wrkspc = workspaceFactory.OpenFromFile((string)hshtble["workspace"], 0);
                }



                // Whole-file path: scans the workspace tables for HEM_EVENT_TABLES, which lists
                // the event layers to export.
                dsetEnum = wrkspc.get_Datasets(esriDatasetType.esriDTTable);
                dset = dsetEnum.Next();
                // A subset export has written its layers above; only the whole file reads the
                // event table list.
                while (dset != null && (string)hshtble["subset"] != "Y")
                {
                    if (dset.Name.ToUpper() == "HEM_EVENT_TABLES")
                    {
                        // Sorting on EVENT_TYPE keeps layers of one type together, and "Area" <
                        // "Line" < "Point" alphabetically. Each type's list is therefore opened
                        // and closed once; unsorted rows could repeat a type and open a second
                        // list with the same name.
                        ITable hemEventTable = (ITable)dset;
                        TableSortClass tsort = new TableSortClass();
                        tsort.Table = hemEventTable;
                        tsort.Fields = "EVENT_TYPE";
                        tsort.set_Ascending("EVENT_TYPE", true);
                        tsort.Sort(null);
                        ICursor cursor = tsort.Rows;

                        IRow row = null;

                        while ((row = cursor.NextRow()) != null)
                        {
                            int eventNameFieldPos = hemEventTable.Fields.FindField("EVENT_NAME");
                            int eventTypeFieldPos = hemEventTable.Fields.FindField("EVENT_TYPE");

                            string evt_name = row.get_Value(eventNameFieldPos).ToString().ToUpper();
                            // This local shadows the field. Lower-casing and then title-casing
                            // turns "AREA" or "area" into "Area", which matches the switch cases
                            // and the element names addEvent builds.
                            string featType = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(row.get_Value(eventTypeFieldPos).ToString().ToLower());
                            // Only rows whose MULTIROUTE_YN text is exactly "N" are exported.
                            if (row.get_Value(hemEventTable.Fields.FindField("MULTIROUTE_YN")).ToString() == "N")
                            {
                                FeatureLayer hem_event = GetHemEvent(wrkspc, evt_name);
                                if (hem_event != null)
                                {
                                    switch (featType)
                                    {
                                        case "Area":
                                            areaLayerBeforeCount++;
                                            break;
                                        case "Line":
                                            lineLayerBeforeCount++;
                                            break;
                                        case "Point":
                                            pointLayerBeforeCount++;
                                            break;
                                    }

                                    addEvent(ref writer, featType, hem_event, evt_name);
                                    // The type of the layer just written is kept, because addEvent
                                    // compares against it to decide whether to close the previous
                                    // list. Rows skipped for MULTIROUTE_YN leave it unchanged.
                                    this.featType = featType;

                                    if (AbortOperation())
                                    {
                                        throw new UserCancelException("Process cancelled.");
                                    }
                                }
                            }
                        }
                        // The break stops the dataset scan once the event table has been
                        // processed.
                        if (System.Runtime.InteropServices.Marshal.IsComObject(cursor)) System.Runtime.InteropServices.Marshal.ReleaseComObject(cursor);
                        break;
                    }
                    dset = dsetEnum.Next();
                }

                // NEED TO CLOSE OUT THE EVENT RECORD
                writer.WriteEndElement();

                // WRITE OUT EVENT TO METADATA RECORDS, IF THEY EXIST
                if ((int)hshtble["evt2meta_total"] > 0)
                {
                    writer.WriteStartElement("Event2MetadataList");
                    addMetaElements(ref writer, GetHemTable(wrkspc, f2mTableName), evt2MetaList, "Event2MetadataRecord");
                    writer.WriteEndElement();
                }


                // WRITE OUT METADATA RECORDS, IF THEY EXIST
                if ((int)hshtble["metadata_total"] > 0)
                {
                    writer.WriteStartElement("MetadataList");
                    addMetaElements(ref writer, GetHemTable(wrkspc, metTableName), metaList, "MetadataRecord");
                    writer.WriteEndElement();
                }

                // WRITE OUT SOURCE CITATION RECORDS, IF THEY EXIST
                if ((int)hshtble["source_citation_total"] > 0)
                {
                    writer.WriteStartElement("SourceCitationList");
                    addMetaElements(ref writer, GetHemTable(wrkspc, scTableName), SrcList, "SourceCitationRecord");
                    writer.WriteEndElement();
                }

                // Closes EPAEvents, hdr:Payload and hdr:Document and ends the document.
                addFooter(ref writer);

                // The writer is flushed and closed, then the zip stream and then the file stream,
                // so the entry and the archive are finished before the file handle is let go.
                writer.Flush();
                writer.Close();
                writer = null;
                zipOs.Close();
                zipOs = null;
                fs.Close();
                fs = null;
            }
            catch (Exception e)
            {
                // A cancel reports the exception's hemError text; any other error reports its
                // message. Both report 0 percent.
                if (e is HEM2XML.UserCancelException)
                {
                    OnProgressChange(new ProgressEventArgs(0, ((UserCancelException)e).hemError));
                }
                else
                {
                    OnProgressChange(new ProgressEventArgs(0, "An error occurred: " + e.Message));
                }
                // The writer and zip stream are closed before cancelCleanup, so the file handle is
                // released before the delete is attempted. An error before they are made leaves
                // them null.
                if (writer != null)
                {
                    writer.Flush();
                    writer.Close();
                }
                if (zipOs != null)
                    zipOs.Close();
                if (fs != null)
                    cancelCleanup(fs);
            }
            finally
            {
                // Runs on success, error and cancel alike, releasing both COM objects fully.
                if (wrkspc != null && System.Runtime.InteropServices.Marshal.IsComObject(wrkspc)) System.Runtime.InteropServices.Marshal.FinalReleaseComObject(wrkspc);
                if (workspaceFactory != null && System.Runtime.InteropServices.Marshal.IsComObject(workspaceFactory)) System.Runtime.InteropServices.Marshal.FinalReleaseComObject(workspaceFactory);

                // RESET PUBLIC VARIABLES
                progressCount = 0;
                totalrecords = 0;
                areaLayerBeforeCount = 0;
                lineLayerBeforeCount = 0;
                pointLayerBeforeCount = 0;
                featType = "";
                // Restoring the base names undoes the "_subset" suffix added in the subset path.
                f2mTableName = "HEMFeatureToMetadata";
                metTableName = "HEMMetadata";
                scTableName = "HEMSourceCitation";

                // Forces a collection at the end of every run, whatever the outcome.
                GC.Collect();
            }
        }

        /// <summary>
        /// Writes the XML declaration and the hdr:Document and hdr:Header elements, including
        /// name/value hdr:Property pairs built from htable and the BuildXML date fields. It then
        /// opens hdr:Payload and EPAEvents and leaves both open for the event and metadata lists.
        /// </summary>
        private void addHeader(ref XmlTextWriter tw, Hashtable htable)
        {
            // Formatting.None writes the document with no indentation or line breaks.
            tw.Formatting = Formatting.None;
            tw.WriteStartDocument();

            tw.WriteStartElement("hdr:Document");
            tw.WriteAttributeString("id", "ID01");
            // Namespace declarations are written as ordinary attributes, and prefixed names such
            // as "hdr:Header" are passed as literal element names.
            tw.WriteAttributeString("xmlns", "hdr", null, "http://www.exchangenetwork.net/schema/header/2");
            tw.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
            tw.WriteAttributeString("xsi", "schemaLocation", null, "http://www.exchangenetwork.net/schema/header/2 http://www.exchangenetwork.net/schema/header/2/header_v2.0.xsd");

            tw.WriteStartElement("hdr:Header", "");
            tw.WriteElementString("hdr:AuthorName", (string)htable["txtAuthor"]);
            tw.WriteElementString("hdr:OrganizationName", (string)htable["txtOrganization"]);
            tw.WriteElementString("hdr:DocumentTitle", (string)htable["txtTitle"]);

            // The K specifier appends the local time-zone offset to the creation timestamp.
            tw.WriteElementString("hdr:CreationDateTime", DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ssK"));
            tw.WriteElementString("hdr:Keywords", (string)htable["txtKeywords"]);
            tw.WriteElementString("hdr:Comment", (string)htable["txtComment"]);

            tw.WriteElementString("hdr:DataFlowName", "NHDEvent_v2");

            tw.WriteElementString("hdr:DataServiceName", "ArcGIS V10.1, HEM2XML ArcMap Tool V" + Assembly.GetExecutingAssembly().GetName().Version.ToString().Substring(0, 5));

            tw.WriteElementString("hdr:SenderContact", (string)htable["txtContact"]);
            // The email text is prefixed with "mailto:" to form the sender address.
            tw.WriteElementString("hdr:SenderAddress", "mailto:" + (string)htable["txtEmail"]);
            tw.WriteStartElement("hdr:Property");
            tw.WriteElementString("hdr:PropertyName", "FlowOperation");
            tw.WriteElementString("hdr:PropertyValue", "ProcessNHDEventDoc_2.1");
            tw.WriteEndElement();

            // ADDING EVENT TYPE HEADER
            tw.WriteStartElement("hdr:Property");
            tw.WriteElementString("hdr:PropertyName", "eventtype");
            // Read with ToString, so this value need not be a string, unlike the txt fields cast
            // with (string).
            tw.WriteElementString("hdr:PropertyValue", htable["eventtype"].ToString());
            tw.WriteEndElement();

            tw.WriteStartElement("hdr:Property");
            tw.WriteElementString("hdr:PropertyName", "cycle_year");
            tw.WriteElementString("hdr:PropertyValue", (string)htable["txtCycleYear"]);
            tw.WriteEndElement();
            tw.WriteStartElement("hdr:Property");
            tw.WriteElementString("hdr:PropertyName", "start_date");
            // Holds the value BuildXML settled on: reformatted, or raw when INLINE or unparsable.
            tw.WriteElementString("hdr:PropertyValue", startDate);
            tw.WriteEndElement();
            tw.WriteStartElement("hdr:Property");
            tw.WriteElementString("hdr:PropertyName", "end_date");
            tw.WriteElementString("hdr:PropertyValue", endDate);
            tw.WriteEndElement();
            tw.WriteStartElement("hdr:Property");
            tw.WriteElementString("hdr:PropertyName", "resolution");
            // Always written with an empty value.
            tw.WriteElementString("hdr:PropertyValue", "");
            tw.WriteEndElement();

            tw.WriteStartElement("hdr:Property");
            tw.WriteElementString("hdr:PropertyName", "nhd_vintage");
            tw.WriteElementString("hdr:PropertyValue", "NHDPlus 1.0");
            tw.WriteEndElement();

            tw.WriteStartElement("hdr:Property");
            tw.WriteElementString("hdr:PropertyName", "point_event_total");
            // These totals are the same six values BuildXML adds into totalrecords.
            tw.WriteElementString("hdr:PropertyValue", htable["point_event_total"].ToString());
            tw.WriteEndElement();
            tw.WriteStartElement("hdr:Property");
            tw.WriteElementString("hdr:PropertyName", "line_event_total");
            tw.WriteElementString("hdr:PropertyValue", htable["line_event_total"].ToString());
            tw.WriteEndElement();
            tw.WriteStartElement("hdr:Property");
            tw.WriteElementString("hdr:PropertyName", "area_event_total");
            tw.WriteElementString("hdr:PropertyValue", htable["area_event_total"].ToString());
            tw.WriteEndElement();
            tw.WriteStartElement("hdr:Property");
            tw.WriteElementString("hdr:PropertyName", "evt2meta_total");
            tw.WriteElementString("hdr:PropertyValue", htable["evt2meta_total"].ToString());
            tw.WriteEndElement();
            tw.WriteStartElement("hdr:Property");
            tw.WriteElementString("hdr:PropertyName", "metadata_total");
            tw.WriteElementString("hdr:PropertyValue", htable["metadata_total"].ToString());
            tw.WriteEndElement();
            tw.WriteStartElement("hdr:Property");
            tw.WriteElementString("hdr:PropertyName", "source_citation_total");
            tw.WriteElementString("hdr:PropertyValue", htable["source_citation_total"].ToString());
            tw.WriteEndElement();
            // Closes hdr:Header; hdr:Document stays open.
            tw.WriteEndElement();

            tw.WriteStartElement("hdr:Payload");
            tw.WriteAttributeString("id", "one");
            tw.WriteAttributeString("operation", "APPEND");

            tw.WriteStartElement("EPAEvents");

            // XML DATA - NAMESPACES
            tw.WriteAttributeString("xmlns", "http://www.exchangenetwork.net/schema/NHDEvent/2");
            tw.WriteAttributeString("xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");
            tw.WriteAttributeString("xmlns:gml", "http://www.opengis.net/gml/3.2");
            tw.WriteAttributeString("xmlns:xlink", "http://www.w3.org/1999/xlink");

            // XML DATA - SCHEMA LOCATION
            tw.WriteAttributeString("xsi:schemaLocation", "http://www.exchangenetwork.net/schema/NHDEvent/2"
                                + " http://www.exchangenetwork.net/schema/NHDEvent/2/1/NHDEvent_v2.1.xsd");
        }

        /// <summary>
        /// Scans the workspace's feature classes for a name equal to lName, ignoring case. It
        /// returns the first match whose shape is polygon, point, multipoint or polyline, wrapped
        /// in a feature layer. A match with another shape type does not stop the scan.
        /// </summary>
        private FeatureLayer GetHemEvent(IWorkspace ws, string lName)
        {
            // If no feature class has a matching name and a supported shape, null is returned, and
            // the callers skip the missing layer.
            FeatureLayer retLayer = null;
            // One layer object is reused; its FeatureClass is reassigned on every name match, even
            // one later rejected for its shape.
            IFeatureLayer tmpLayer = new FeatureLayerClass();

            IEnumDataset dsetEnum = ws.get_Datasets(esriDatasetType.esriDTFeatureClass);

            FeatureClass dset = dsetEnum.Next() as FeatureClass;

            while (dset != null)
            {
                if (((IDataset)dset).Name.ToUpper() == lName.ToUpper())
                {
                    tmpLayer.FeatureClass = dset as IFeatureClass;

                    if (tmpLayer.FeatureClass.ShapeType ==
                    esriGeometryType.esriGeometryPolygon ||
                    tmpLayer.FeatureClass.ShapeType ==
                    esriGeometryType.esriGeometryPoint ||
                    tmpLayer.FeatureClass.ShapeType ==
                    esriGeometryType.esriGeometryMultipoint ||
                    tmpLayer.FeatureClass.ShapeType ==
                    esriGeometryType.esriGeometryPolyline)
                    {
                        retLayer = tmpLayer as FeatureLayer;
                        break;
                    }
                };
                dset = dsetEnum.Next() as FeatureClass;
            }

            return retLayer;
        }

        /// <summary>
        /// Scans the workspace tables for a name equal to tName, ignoring case. When none matches,
        /// the StandaloneTableClass made at the start is returned, not null.
        /// </summary>
        private ITable GetHemTable(IWorkspace ws, string tName)
        {
            ITable hemTable = new StandaloneTableClass();

            IEnumDataset dsetEnum = ws.get_Datasets(esriDatasetType.esriDTTable);

            IDataset dset = dsetEnum.Next();

            while (dset != null)
            {
                if (dset.Name.ToUpper() == tName.ToUpper())
                {
                    hemTable = dset as ITable;

                    break;
                };
                dset = dsetEnum.Next();
            }
            return hemTable;
        }

        /// <summary>
        /// Writes every feature of flyr as a &lt;evttyp&gt;EventRecord inside
        /// &lt;evttyp&gt;EventList, opening and closing list elements as the type changes. It
        /// reports progress and checks for a cancel on each record.
        /// </summary>
        private void addEvent(ref XmlTextWriter tw, string evttyp, IFeatureLayer flyr, string flyrName)
        {
            // Example: with featType "Area" and evttyp "Line", AreaEventList is closed and
            // LineEventList is opened; with "Line" then "Line", neither happens.
            if (featType != "" && featType != evttyp)
            {
                tw.WriteEndElement();
            }
            // The list element is opened by the first layer of each type, whose type differs from
            // the previous layer's; a later layer of the same type, in the whole-file or the
            // subset path, adds its records to the list already open.
            if (featType != evttyp)
            {
                tw.WriteStartElement(evttyp + "EventList");
            }
            IFeatureCursor fcur;
            IFeature efeat;
            // No filter, so every feature of the class is read; the non-recycling cursor returns a
            // separate object per feature.
            fcur = flyr.FeatureClass.Search(null, false);
            efeat = fcur.NextFeature();
            // Fields written for every event type; type-specific measures and the event type
            // follow in the switch.
            string[] eventFieldList = { "Permanent_Identifier", "EventDate", "ReachCode", "ReachSMDate", "ReachResolution",
                                        "Feature_Permanent_Identifier", "FeatureClassRef", "Source_Originator",
                                        "Source_DataDesc", "Source_FeatureID", "FeatureDetailURL" };

            while (efeat != null)
            {
                // Checked before each record, so a cancel takes effect partway through a large
                // layer.
                if (AbortOperation())
                {
                    throw new UserCancelException("Process cancelled.");
                }

                tw.WriteStartElement(evttyp + "EventRecord");

                foreach (string fldName in eventFieldList)
                {
                    addElement(ref tw, fldName, efeat, flyr);
                }


                // An evttyp other than the three names adds no type-specific fields.
                switch (evttyp)
                {
                    case "Area":
                        addElement(ref tw, "EventType", efeat, flyr);
                        break;
                    case "Line":
                        addElement(ref tw, "FMeasure", efeat, flyr);
                        addElement(ref tw, "TMeasure", efeat, flyr);
                        addElement(ref tw, "EventType", efeat, flyr);
                        addElement(ref tw, "EventOffset", efeat, flyr);
                        break;
                    case "Point":
                        addElement(ref tw, "Measure", efeat, flyr);
                        addElement(ref tw, "EventOffset", efeat, flyr);
                        addElement(ref tw, "EventType", efeat, flyr);
                        break;
                    default:
                        break;
                }

                // IF INCLUDE STARTDATE, ENDDATE, AND CYCLE YEAR EVENT ATTRIBUTES...
                if (useInlineValues == true)
                {
                    addElement(ref tw, "Cycle_Year", efeat, flyr);
                    addElement(ref tw, "Start_Date", efeat, flyr);
                    addElement(ref tw, "End_Date", efeat, flyr);
                }

                // The geometry element's name follows the type, for example "LineGeometry".
                addGeomElement(ref tw, evttyp + "Geometry", efeat, flyr);

                tw.WriteEndElement();

                // UPDATE PROGRESS BAR
                OnProgressChange(new ProgressEventArgs(calcProgressValue(), "Saving " + evttyp + " events..."));

                progressCount += 1;

                efeat = fcur.NextFeature();

            }
            if (System.Runtime.InteropServices.Marshal.IsComObject(fcur)) System.Runtime.InteropServices.Marshal.ReleaseComObject(fcur);
        }

        /// <summary>
        /// Looks up the field by its upper-cased name. A missing field or a value with empty text
        /// becomes an element with xsi:nil="true". Names containing "Date" are reformatted as
        /// dates, names containing "Measure" as numbers, and everything else is written as text.
        /// </summary>
        private void addElement(ref XmlTextWriter tw, string fieldName, IFeature feature, IFeatureLayer fl)
        {
            string fValue = null;
            int intFldID = fl.FeatureClass.FindField(fieldName.ToUpper());
            if (intFldID != -1)
            {
                // A value whose ToString is empty, such as DBNull, falls to the nil branch below.
                fValue = feature.get_Value(intFldID).ToString();
            }
            if (fValue != null)
            {
                // WRITE NIL ELEMENT
                if (fValue == "")
                {
                    tw.WriteStartElement(fieldName);
                    tw.WriteAttributeString("xsi:nil", "true");
                    tw.WriteEndElement();
                }
                else
                {
                    // Case-sensitive match, so EventDate, ReachSMDate, Start_Date and End_Date
                    // qualify. Text that does not parse as a date in the current culture is
                    // written unchanged.
                    if (fieldName.Contains("Date"))
                    {
                        try
                        {
                            DateTime dt = Convert.ToDateTime(fValue);
                            tw.WriteElementString(fieldName, dt.ToString("yyyy-MM-dd"));
                        }
                        catch
                        {
                            tw.WriteElementString(fieldName, fValue);
                        }
                    }
                    else if (fieldName.Contains("Measure"))
                    {
                        double dval;
                        try
                        {
                            dval = Convert.ToDouble(fValue);
                        }
                        catch
                        {
                            dval = 0;
                        }
                        // The format keeps at least one integer digit and up to five decimals
                        // without trailing zeros: 12.3456789 gives "12.34568" and 50.0 gives "50".
                        // Text that does not parse is written as "0".
                        tw.WriteElementString(fieldName, dval.ToString("######0.#####"));
                    }
                    else
                    {
                        tw.WriteElementString(fieldName, fValue);
                    }
                }
            }
            else
            {
                // WRITE NIL ELEMENT
                tw.WriteStartElement(fieldName);
                tw.WriteAttributeString("xsi:nil", "true");
                tw.WriteEndElement();
            }

        }

        /// <summary>
        /// Writes one recordTag element per row of metaTable, with one child per name in
        /// elementList, in order. It checks for a cancel and reports progress per row as addEvent
        /// does. A null table writes nothing.
        /// </summary>
        private void addMetaElements(ref XmlTextWriter tw, ITable metaTable, string[] elementList, string recordTag)
        {
            if (metaTable != null)
            {
                ICursor rowCursor = metaTable.Search(null, false);
                IRow thisRow = rowCursor.NextRow();
                while (thisRow != null)
                {
                    if (AbortOperation())
                    {
                        throw new UserCancelException("Process cancelled.");
                    }
                    tw.WriteStartElement(recordTag);
                    foreach (string fldName in elementList)
                    {
                        addTableElement(ref tw, fldName, thisRow, metaTable);
                    }
                    tw.WriteEndElement();
                    // UPDATE PROGRESS BAR
                    OnProgressChange(new ProgressEventArgs(calcProgressValue(), "Saving " + recordTag));
                    progressCount += 1;
                    thisRow = rowCursor.NextRow();
                }
                if (System.Runtime.InteropServices.Marshal.IsComObject(rowCursor)) System.Runtime.InteropServices.Marshal.ReleaseComObject(rowCursor);
            }
        }

        /// <summary>
        /// Like addElement, but the field is looked up by fldName as given, with no upper-casing. A
        /// missing field or empty text is written as a nil element.
        /// </summary>
        private void addTableElement(ref XmlTextWriter tw, string fldName, IRow r, ITable tbl)
        {
            int fldID = tbl.Fields.FindField(fldName);
            string fldVal = null;
            if (fldID != -1)
            {
                fldVal = r.get_Value(fldID).ToString();
            }
            if (fldVal != null)
            {
                // WRITE NIL ELEMENT
                if (fldVal == "")
                {
                    tw.WriteStartElement(fldName);
                    tw.WriteAttributeString("xsi:nil", "true");
                    tw.WriteEndElement();
                }
                else
                {
                    // Matched ignoring case, so ProcessDate, MetadataDate, PublicationDate,
                    // BeginningDate, EndingDate and CalendarDate qualify. Unlike addElement, text
                    // that does not parse throws, ending the run through BuildXML's catch block.
                    if (fldName.ToLower().Contains("date"))
                    {
                        DateTime fd = Convert.ToDateTime(fldVal);
                        tw.WriteElementString(fldName, fd.ToString("yyyy-MM-dd"));
                    }
                    else
                    {
                        tw.WriteElementString(fldName, fldVal);
                    }
                }
            }
            else
            {
                // WRITE NIL ELEMENT
                tw.WriteStartElement(fldName);
                tw.WriteAttributeString("xsi:nil", "true");
                tw.WriteEndElement();
            }
        }


        /// <summary>
        /// Closes, in order, the EPAEvents, hdr:Payload and hdr:Document elements opened by
        /// addHeader. It expects BuildXML to have closed the last event list and every metadata
        /// list first.
        /// </summary>
        private void addFooter(ref XmlTextWriter tw)
        {
            tw.WriteEndElement();
            tw.WriteEndElement();
            tw.WriteEndElement();
            tw.WriteEndDocument();
        }

        /// <summary>
        /// Percentage of records written, truncated toward zero; for example, 5 of 21 gives 23.
        /// </summary>
        private int calcProgressValue()
        {
            return (int)(((double)progressCount / (double)totalrecords) * 100);
        }

        private void cancelCleanup(FileStream fileStream)
        {
            // The streams are closed before the delete. If the delete fails, the error is
            // swallowed, so a partial file may be left behind.
            FileInfo thisFile = new FileInfo(fileStream.Name);
            try
            {
                thisFile.Delete();
            }
            catch
            {
                // IGNORE...
            }
        }

    }
}
