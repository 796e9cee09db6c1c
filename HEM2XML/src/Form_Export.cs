/*
 * Validates the event layers and the linked HEM tables of a file geodatabase loaded in the map,
 * then hands the gathered values to BuildXmlFile, which writes the chosen .zip path on a
 * background thread. SetHook caches the map and fills the dataset list. btnExport_Click runs the
 * checks, which all append to errorCheckMsg, and fills the shared hashtable; SaveSettings and
 * CaptureUserInput add the output path and the form's text. StartProcess then runs on an STA
 * thread, reports through UpdateGUI and ends in ProcessFinished on the UI thread. btnQuery_Click
 * instead copies matching features and their linked rows into a scratch geodatabase as _subset
 * layers and tables, and a later export uses those without revalidating.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Security.Principal;
using System.Text.RegularExpressions;
using System.Threading;
using System.Drawing;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Carto;
using System.Collections;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using System.Runtime.InteropServices;
 
namespace HEM2XML
{
    public partial class Form_Export : Form
    {
        /// <summary>
        /// Set by SetHook; the application, document, focus map, its views and its table
        /// collections below are all taken from it, so any method that touches the map needs
        /// SetHook to have run first.
        /// </summary>
        private ESRI.ArcGIS.Controls.IHookHelper m_hookHelper;
        private IApplication m_app;
        private IMap m_Map;
        private IStandaloneTableCollection m_standaloneTableCollection;
        private ITableCollection m_tableCollection;
        private IActiveView m_docActiveView;
        private IViewRefresh m_ViewRefresh;
        private IMxDocument m_mxDoc;

        /// <summary>
        /// Scratch file geodatabase that holds the _subset copies. Non-null once a query has run,
        /// which tells Clear, Close, a new query and ProcessFinished that subset layers or datasets
        /// may need removing.
        /// </summary>
        private IWorkspace fgdbScratchWksp;
        /// <summary>
        /// Kept parallel to cboFgdbList.Items: PopulateFgdbList adds to both together, so a combo
        /// index is also an index into this list.
        /// </summary>
        private List<Workspace> workspaceList;
        /// <summary>
        /// Handed to BuildXmlFile.BuildXML. Holds the three linked-table row totals, the area, line
        /// and point totals, the shared event type, the workspace path, the subset flag, the subset
        /// layer lists and one entry per text box keyed by the control's Name.
        /// </summary>
        private Hashtable hashtable;
        /// <summary>
        /// Names of the _subset layers made by btnQuery_Click; the three lists below split them
        /// into points with multipoints, lines and areas and go into the hashtable.
        /// removeSubsetLayers sets all four to null.
        /// </summary>
        private ArrayList fcSubsetList;
        private ArrayList ptSubsetList;
        private ArrayList lnSubsetList;
        private ArrayList aSubsetList;

        /// <summary>
        /// Index into workspaceList of the geodatabase whose HEM_EVENT_TABLES was last validated;
        /// SaveSettings reads the output workspace path through it when no subset is selected.
        /// </summary>
        private int idx = -1;
        /// <summary>
        /// Field names the checks look up; the where clauses built from them use these names
        /// verbatim.
        /// </summary>
        private string g_PermID = "Permanent_Identifier";
        private string g_MetaProcessID = "Meta_ProcessID";
        private string g_SourceID = "Source_DatasetID";
        private string g_EventType = "EventType";
        private string g_SourceFeatureID = "Source_FeatureID";
        private string g_SourceOrig = "Source_Originator";

        /// <summary>
        /// EventType value shared by every layer checked so far. 0 means no layer has set it yet;
        /// doFeatureClassChecks compares each later layer against it and keeps the first layer's
        /// name for the message.
        /// </summary>
        private int previousEventtypeFieldValue = 0;
        private string previousLayerName;
        /// <summary>
        /// Compared at the end of btnExport_Click against the sum of the three feature counts
        /// below. Both the validation loop and createQueryFC add to those counts.
        /// </summary>
        private int hemFeatureToMetadataCount = 0;
        private int areaCount = 0;
        private int lineCount = 0;
        private int pointCount = 0;
        /// <summary>
        /// Created by SaveSettings and closed there at once; later code uses only its Name, as the
        /// output path and for the existence test.
        /// </summary>
        private FileStream fileStrm;
        /// <summary>
        /// The process's current directory, recorded when the output file is chosen and shown in
        /// the finishing messages.
        /// </summary>
        private string currentDirectory;

        private delegate void FinishProcessDelegate();
        private delegate void UpdateGUIDelegate(int progress, object message);

        /// <summary>
        /// Assigned on each export click; btnClear_Click and btnQuery_Click test updateGUIDelegate
        /// for null because it exists only after the first export click.
        /// </summary>
        private FinishProcessDelegate finishDelegate;
        private UpdateGUIDelegate updateGUIDelegate;

        /// <summary>
        /// EVENT_NAME values of the non-multiroute rows of HEM_EVENT_TABLES for the selected
        /// geodatabase, joined with ", ", or null when that table can't be read. btnQuery_Click
        /// does nothing while it is null.
        /// </summary>
        private string lyrsList;
        /// <summary>
        /// Collects one message per failed check, each ending in " \n". btnExport_Click treats an
        /// empty string as a passed validation.
        /// </summary>
        private string errorCheckMsg;

        // identity of current process
        WindowsIdentity appID = WindowsIdentity.GetCurrent();

        /// <summary>
        /// True once btnQuery_Click has found at least one subset feature. btnExport_Click then
        /// skips revalidation and exports from the scratch workspace; removeSubsetLayers resets it.
        /// </summary>
        private bool subsetSelected = false;

        /// <summary>
        /// Set by the Cancel button on the UI thread and read on the worker thread through
        /// AbortOperationDelegate. Volatile, so the worker reads the current value each time
        /// instead of a cached one.
        /// </summary>
        private volatile bool AbortOperation = false;
        private Func<bool> AbortOperationDelegate;

        /// <summary>
        /// Subset copies of the three linked tables in the scratch workspace, each null when its
        /// query matched no rows. The names end in _subset so removeSubsetLayers finds them on the
        /// map.
        /// </summary>
        private ITable f2mTable;
        private const string f2mTableName = "HEMFeatureToMetadata_subset";
        private ITable metTable;
        private const string metTableName = "HEMMetadata_subset";
        private ITable scTable;
        private const string scTableName = "HEMSourceCitation_subset";

        /// <summary>
        /// Only builds the controls; the form holds no map data until SetHook runs.
        /// </summary>
        public Form_Export()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must run before the form is used: it caches the map interfaces every other method relies
        /// on and fills the dataset list. It returns true in every case.
        /// </summary>
        public bool SetHook(ESRI.ArcGIS.Controls.IHookHelper pHook)
        {
            m_hookHelper = pHook;
            m_app = m_hookHelper.Hook as ESRI.ArcGIS.Framework.IApplication;
            m_mxDoc = m_app.Document as IMxDocument;
            m_Map = pHook.FocusMap as IMap;
            m_docActiveView = m_Map as IActiveView;
            m_ViewRefresh = m_Map as IViewRefresh;
            m_tableCollection = m_Map as ITableCollection;
            m_standaloneTableCollection = m_Map as IStandaloneTableCollection;
            PopulateFgdbList();
            return true;
        }

        /// <summary>
        /// Lists once, by folder name, each file geodatabase that backs a feature layer of the map,
        /// then selects the first.
        /// </summary>
        private void PopulateFgdbList()
        {
            // Rebuilt together with the combo on each call so the two stay in step.
            workspaceList = new List<Workspace>();
            cboFgdbList.Items.Clear();

            UID uid = new UIDClass();
            uid.Value = "{40A9E885-5533-11D0-98BE-00805F7CED21}";

            // An empty map leaves both lists empty; the export click then stops at its
            // SelectedIndex check.
            if (m_Map.LayerCount == 0)
                return;

            IEnumLayer enumLayer = m_Map.get_Layers(uid, true);
            enumLayer.Reset();
            ILayer layer = enumLayer.Next();
            while (layer != null)
            {
                IFeatureLayer fLayer = layer as IFeatureLayer;
                // Only layers whose data source type is this text are considered, and names
                // containing "subset" are left out, so the scratch copies a query adds to the map
                // never appear as a dataset.
                if (fLayer.DataSourceType == "File Geodatabase Feature Class") // must be a file gdb feature class
                {
                    ESRI.ArcGIS.Geodatabase.IDataset geodataset = fLayer.FeatureClass as ESRI.ArcGIS.Geodatabase.IDataset;
                    if (geodataset != null && !fLayer.Name.Contains("subset"))
                    {
                        Workspace ws = geodataset.Workspace as Workspace;

                        string pathName = (geodataset.Workspace as IWorkspace).PathName;
                        // Example: a workspace path ending in "\data\Events.gdb" is listed as
                        // "Events.gdb".
                        string wsName = pathName.Substring(pathName.LastIndexOf("\\") + 1);

                        // The folder name is the key: a second geodatabase with the same name
                        // elsewhere is not added. btnExport_Click depends on these names being
                        // unique, as it finds the workspace by name.
                        if (!cboFgdbList.Items.Contains(wsName))
                        {
                            cboFgdbList.Items.Add(wsName);
                            workspaceList.Add(ws);
                        }
                    }
                }
                layer = enumLayer.Next();
            }

            // Setting SelectedIndex from -1 to 0 also raises SelectedIndexChanged, so
            // cboFgdbList_SelectedIndexChanged reads the event table and sets the query label as
            // well.
            if (cboFgdbList.Items.Count >= 1)
            {
                // Initially set the first index in the list
                cboFgdbList.SelectedIndex = 0;

                // Get the event layers of the currently selected fgdb in the dropdown
                this.lyrsList = getFeatureClassNames(workspaceList[cboFgdbList.SelectedIndex]);
                if (lyrsList != null)
                {
                    lblQuery.Text.Replace("FEATURE LAYERS", this.lyrsList);
                }
            }
        }

        /// <summary>
        /// Validates the selected geodatabase, asks for the output file and starts the background
        /// export. When a subset is selected, the table scan is skipped and the counts and messages
        /// left by btnQuery_Click are judged instead.
        /// </summary>
        private void btnExport_Click(object sender, EventArgs e)
        {
            // Reset on each run, since a cancelled earlier export leaves it true and the new
            // worker would otherwise see an abort at once.
            AbortOperation = false;
            btnExport.Enabled = false;

            // Recreated on each click. The lambda lets the worker read the live AbortOperation
            // value; UpdateGUI is called directly here because this is the UI thread.
            finishDelegate = new FinishProcessDelegate(ProcessFinished);
            updateGUIDelegate = new UpdateGUIDelegate(UpdateGUI);
            AbortOperationDelegate = () => AbortOperation;

            updateGUIDelegate(0, "Validating event tables...");
            // Lets the status text paint before the table scans below block the UI thread.
            System.Windows.Forms.Application.DoEvents();

            // Nothing selected, as with an empty map: the button is restored and the status
            // cleared.
            if (cboFgdbList.SelectedIndex == -1)
            {
                btnExport.Enabled = true;
                updateGUIDelegate(0, "");
                return;
            }

            // 
            // Revalidate the current event tables in the FGDB since edits could have occurred
            // 
            string fgdb = cboFgdbList.SelectedItem.ToString();
            bool hasEventTables = false;
            // idx is set to this workspace's index once its HEM_EVENT_TABLES is found;
            // previousEventtypeFieldValue is cleared so the EventType comparison starts afresh for
            // this run.
            idx = 0;
            previousEventtypeFieldValue = 0;

            if (subsetSelected)
                hasEventTables = true;

            if (subsetSelected == false)
            {
                errorCheckMsg = "";             // re-initialize the as the error message repository
                txtBxQuery.Clear();             // clear the attribute filter textbox

                // Finds the workspace by the same folder name shown in the combo, then looks at
                // each of its tables once.
                foreach (Workspace ws in workspaceList)
                {
                    var wsName = (ws as IWorkspace).PathName.Substring((ws as IWorkspace).PathName.LastIndexOf("\\") + 1);
                    if (wsName == fgdb)
                    {
                        // A fresh table for each validation, so the Add calls here, in
                        // SaveSettings and in CaptureUserInput meet no keys from an earlier run.
                        hashtable = new Hashtable();
                        hashtable.Add("evt2meta_total", 0);
                        hashtable.Add("metadata_total", 0);
                        hashtable.Add("source_citation_total", 0);
                        
                        this.hemFeatureToMetadataCount = 0;
                        this.areaCount = 0;
                        this.pointCount = 0;
                        this.lineCount = 0;

                        // Only plain tables are listed. Names are upper-cased for the switch, so
                        // case doesn't matter, and tables with other names pass through the
                        // default branch.
                        IEnumDataset eDs = (ws as IWorkspace).get_Datasets(esriDatasetType.esriDTTable);
                        IDataset ds = eDs.Next();
                        while (ds != null)
                        {
                            ITable table = ds as ITable;

                            // 
                            // FEATURE TO METADATA TABLE
                            // 
                            switch (ds.Name.ToUpper())
                            {
                                case "HEMFEATURETOMETADATA":
                                    // get row count
                                    hashtable["evt2meta_total"] = table.RowCount(null);
                                    // Kept apart from the hashtable for the final comparison
                                    // against the feature totals.
                                    this.hemFeatureToMetadataCount = table.RowCount(null);

                                    // check to make sure that there is a value in the Meta_ProcessID field along with a unique GUID value
                                    bool hasMetaProcId = RequiredFieldValueCheck(ds, this.g_MetaProcessID);
                                    // Both fields must exist and have no blank or null value
                                    // before their GUID formats are checked.
                                    bool hasPermNum = RequiredFieldValueCheck(ds, this.g_PermID);

                                    // Check to make sure that the values are valid GUIDs
                                    // {46C252DB-B6DC-49F1-B8CD-55051B6F2A22}
                                    bool isValidGuid_meta = false;
                                    if (hasMetaProcId)
                                        DoGUIDCheck(ds, this.g_MetaProcessID);

                                    // Only the Permanent_Identifier format result gates the pair
                                    // check below; the pair check also needs Meta_ProcessID, which
                                    // hasMetaProcId confirms exists.
                                    if (hasPermNum)
                                        isValidGuid_meta = DoGUIDCheck(ds, this.g_PermID);

                                    if (isValidGuid_meta && hasMetaProcId)
                                        DoMetaPermGUIDUniquenessCheck(ds);

                                    break;

                                // 
                                // METADATA TABLE
                                // 
                                case "HEMMETADATA":
                                    // get row count
                                    hashtable["metadata_total"] = table.RowCount(null);

                                    // check to make sure that there is a value in the Meta_ProcessID field along with a unique GUID value
                                    // {46C252DB-B6DC-49F1-B8CD-55051B6F2A22}
                                    bool hasMetaProcId_md = RequiredFieldValueCheck(ds, this.g_MetaProcessID);
                                    // Here every Meta_ProcessID must be a braced GUID and must
                                    // appear in only one row.
                                    if (hasMetaProcId_md)
                                    {
                                        DoGUIDCheck(ds, this.g_MetaProcessID);
                                        DoGUIDUniquenessCheck(ds, this.g_MetaProcessID);
                                    }

                                    break;

                                // 
                                // SOURCE CITATION TABLE
                                // 
                                case "HEMSOURCECITATION":
                                    // get row count
                                    hashtable["source_citation_total"] = table.RowCount(null);

                                    // check to make sure that there is a value in the Source_DatsetID field and Meta_ProcessID field along with a unique GUID and SourceID value
                                    // {46C252DB-B6DC-49F1-B8CD-55051B6F2A22}
                                    bool hasMetaProcId_sc = RequiredFieldValueCheck(ds, this.g_MetaProcessID);
                                    // Source_DatasetID must be present, well formed and unique.
                                    // Meta_ProcessID is only required and format-checked, so
                                    // several rows may share one.
                                    bool hasSrcId_sc = RequiredFieldValueCheck(ds, this.g_SourceID);

                                    if (hasMetaProcId_sc)
                                        DoGUIDCheck(ds, this.g_MetaProcessID);

                                    if (hasSrcId_sc)
                                        DoGUIDCheck(ds, this.g_SourceID);

                                    if (hasSrcId_sc)
                                        DoGUIDUniquenessCheck(ds, this.g_SourceID);

                                    break;

                                // 
                                // EVENTS TABLE
                                // 
                                case "HEM_EVENT_TABLES":
                                    // Marks the workspace as holding the event table and records
                                    // its index for SaveSettings.
                                    hasEventTables = true;
                                    idx = workspaceList.IndexOf(ws);

                                    // Join back to the event record table and list out the contents in coded value domain
                                    TableSortClass ts = new TableSortClass();
                                    // Rows are read in ascending EVENT_TYPE order.
                                    ts.Table = table;
                                    ts.Fields = "EVENT_TYPE";
                                    ts.set_Ascending("EVENT_TYPE", true);
                                    ts.Sort(null);

                                    ICursor cursor = ts.Rows;
                                    IRow row = null;
                                    int count = 0;

                                    // A non-multiroute row names a feature class, which is looked
                                    // up, checked and counted by shape type; a multiroute row is
                                    // only tallied.
                                    while ((row = cursor.NextRow()) != null)
                                    {
                                        int nameFldIdx = table.Fields.FindField("EVENT_NAME");
                                        int typeFldIdx = table.Fields.FindField("EVENT_TYPE");
                                        // Upper-cased so GetFeatureClass can compare it with
                                        // upper-cased dataset names; "Stream_Events" and
                                        // "STREAM_EVENTS" then match.
                                        string eventName = row.get_Value(nameFldIdx).ToString().ToUpper();
                                        string multiRoute = row.get_Value(table.Fields.FindField("MULTIROUTE_YN")).ToString();

                                        // Only the exact value "N" counts as non-multiroute; any
                                        // other value, including a blank or null one, takes the
                                        // multiroute branch.
                                        if (multiRoute == "N")
                                        {
                                            IFeatureClass lyrFc = GetFeatureClass(workspaceList[idx], eventName);

                                            // A missing feature class is reported and the row
                                            // skipped, so it adds nothing to the counts.
                                            if (lyrFc == null)
                                            {
                                                errorCheckMsg = errorCheckMsg + eventName + " was not found in " + wsName + ". \n";
                                                continue;
                                            }

                                            // An empty filter counts every feature of the class.
                                            IQueryFilter qf = new QueryFilterClass();
                                            if (lyrFc.ShapeType == esriGeometryType.esriGeometryPolygon)
                                                this.areaCount = areaCount + lyrFc.FeatureCount(qf);

                                            if (lyrFc.ShapeType == esriGeometryType.esriGeometryPolyline)
                                                this.lineCount = lineCount + lyrFc.FeatureCount(qf);

                                            // Points and multipoints share one total.
                                            if (lyrFc.ShapeType == esriGeometryType.esriGeometryPoint || lyrFc.ShapeType == esriGeometryType.esriGeometryMultipoint)
                                                this.pointCount = pointCount + lyrFc.FeatureCount(qf);
                                        }
                                        else
                                        {
                                            // count tallies multiroute rows only, so it reaches
                                            // the table's row count only when every row is
                                            // multiroute. Example: three rows all "Y" give 1, 2, 3
                                            // and the message on the third; with one "N" row the
                                            // count stops at 2 of 3.
                                            count = count + 1;
                                            if (count == table.RowCount(null) && hasEventTables == true)
                                            {
                                                errorCheckMsg = errorCheckMsg + "There must be at least one non-multiroute feature layer in HEM_EVENT_TABLES. \n";
                                            }
                                        }
                                    }
                                    // total up the number features for each shape type
                                    hashtable.Add("area_event_total", this.areaCount);
                                    hashtable.Add("line_event_total", this.lineCount);
                                    hashtable.Add("point_event_total", this.pointCount);
                                    // Carries the value shared by every checked layer, or 0 when
                                    // none was set.
                                    hashtable.Add("eventtype", this.previousEventtypeFieldValue);

                                    break;

                                // 
                                // DEFAULT
                                // 
                                default:
                                    break;
                            }
                            ds = eDs.Next();
                        }
                        // Stops the workspace loop once the selected geodatabase has been scanned.
                        break;
                    }
                }
            }

            // report back to user with possible warning/errors
            if (hasEventTables == false)
            {
                // Also reached when no workspace matched the selected name.
                errorCheckMsg = errorCheckMsg + "No HEM_EVENT_TABLES found. \n";
            }

            // Example: 120 feature-to-metadata rows against 50 areas, 40 lines and 40 points, 130
            // in all, fail; 130 rows or more pass. For a subset, the counts from btnQuery_Click
            // are compared.
            if (hemFeatureToMetadataCount < (this.areaCount + this.lineCount + this.pointCount))
            {
                errorCheckMsg = errorCheckMsg + "The FeaturetoMetadata records must be equal to or greater than the total feature records. \n";
            }

            // Only an empty message lets the export go on; otherwise every gathered message is
            // shown together in one box.
            if (errorCheckMsg == "")
            {
                updateGUIDelegate(100, "Validation Complete...");

                // SaveSettings returns false when the dialog is cancelled or something throws; the
                // button is then restored and no thread starts.
                if (SaveSettings())
                {
                    // From here the button asks the worker to stop instead of closing the form,
                    // until ProcessFinished sets it back.
                    btnCancel.Text = "Cancel";

                    try
                    {
                        // An STA thread, as ArcObjects expects. IsBackground lets the process end
                        // without waiting for it, and the identity captured in appID on the UI
                        // thread is handed over for impersonation.
                        Thread t = new Thread(new ParameterizedThreadStart(StartProcess));
                        t.SetApartmentState(ApartmentState.STA);
                        t.IsBackground = true;
                        t.Start(appID);
                    }
                    catch(System.Security.SecurityException ex)
                    {
                        // FirstPermissionThatFailed names the permission that stopped the thread
                        // from starting.
                        System.Windows.Forms.MessageBox.Show(ex.Message + " " + ex.FirstPermissionThatFailed.ToString());
                    }
                }
                else
                {
                    btnExport.Enabled = true;
                    return;
                }
            }
            else
            {
                System.Windows.Forms.MessageBox.Show(errorCheckMsg, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                updateGUIDelegate(0, "Errors found...");
                btnExport.Enabled = true;
            }
        }

        /// <summary>
        /// Runs on the worker thread: takes on the Windows identity passed from the UI thread,
        /// builds the output through BuildXmlFile, then hands control back to the UI thread.
        /// </summary>
        private void StartProcess(object identity)
        {
            WindowsIdentity currWI = identity as WindowsIdentity;
            // Impersonation applies to the calling thread only, so it has to happen here on the
            // worker.
            currWI.Impersonate();

            // Gives the thread a principal for the same user, so role checks made on it see that
            // identity.
            System.Threading.Thread.CurrentPrincipal = new WindowsPrincipal(currWI);

            // 
            // export HEM XML
            // 
            BuildXmlFile build_xml = new BuildXmlFile(AbortOperationDelegate);
            // Progress events are raised on this thread; UpdateGUI marshals them to the controls.
            build_xml.Progress += new BuildXmlFile.ProcessEventHandler(UpdateGUI);
            // The builder got the abort delegate at construction, so it can read AbortOperation
            // while it works; the path is the file SaveSettings created.
            build_xml.BuildXML(this.hashtable, fileStrm.Name);

            // 
            // hold until xml and gdb operations are completed
            // 
            FinishProcessDelegate finishDel = new FinishProcessDelegate(ProcessFinished);
            // Invoke blocks this thread until ProcessFinished has run on the UI thread, where it
            // may touch controls and the map.
            this.Invoke(finishDel);
        }

        /// <summary>
        /// Finds a feature class in the workspace by upper-case name, runs doFeatureClassChecks on
        /// it and returns it; the caller treats a null result as not found.
        /// </summary>
        private IFeatureClass GetFeatureClass(IWorkspace ws, string lName)
        {
            FeatureLayer lyr = new FeatureLayerClass();
            IFeatureLayer fl = new FeatureLayerClass();
            IEnumDataset ds = ws.get_Datasets(esriDatasetType.esriDTFeatureClass);
            FeatureClass outFc;

            outFc = ds.Next() as FeatureClass;
            while (outFc != null)
            {
                // lName must already be upper case, as the caller passes it; the first match ends
                // the search.
                if ((outFc as IDataset).Name.ToUpper() == lName)
                {
                    fl.FeatureClass = outFc as IFeatureClass;
                    lyr = fl as FeatureLayer;
                    doFeatureClassChecks(fl.FeatureClass, lName);
                    break;
                }
                outFc = ds.Next() as FeatureClass;
            }
            return (lyr as IFeatureLayer).FeatureClass;
        }

        /// <summary>
        /// Checks one event layer and appends each problem to errorCheckMsg. Polygons other than
        /// annotation and dimension, points, multipoints and polylines are accepted; any other type
        /// only gets the invalid-type message. Accepted layers are checked for spatial reference,
        /// required fields, unique Permanent_Identifier values and one EventType shared with the
        /// layers checked before. Used for full validation and for subset layers alike.
        /// </summary>
        private void doFeatureClassChecks(IFeatureClass fc, string layerName)
        {
            // check for POINT, POLYLINE OR POLYGON geometry
            if ((fc.ShapeType == esriGeometryType.esriGeometryPolygon && fc.FeatureType != esriFeatureType.esriFTAnnotation && fc.FeatureType != esriFeatureType.esriFTDimension) ||
                 fc.ShapeType == esriGeometryType.esriGeometryPoint || fc.ShapeType == esriGeometryType.esriGeometryMultipoint || fc.ShapeType == esriGeometryType.esriGeometryPolyline)
            {
                //check to make sure all layers have a valid spatial reference
                IGeoDataset dataset = fc as IGeoDataset;
                ISpatialReference geo_spatial_ref = dataset.SpatialReference;
                // A layer fails only when its spatial reference has no factory code and its name
                // is neither of these two texts; any reference with a factory code passes.
                string spatialRef = "Longitude / Latitude [NAD 83]";
                string spatialRef2 = "NAD83";

                //check for spatial reference
                if (geo_spatial_ref.FactoryCode == 0 && geo_spatial_ref.Name != spatialRef && geo_spatial_ref.Name != spatialRef2)
                {
                    errorCheckMsg = errorCheckMsg + layerName + " must have a valid spatial reference. \n";
                }

                //check to make sure they have certain fields
                bool hasEventType = RequiredFieldValueCheck(fc, this.g_EventType);
                bool hasSrcFtrId = RequiredFieldValueCheck(fc, this.g_SourceFeatureID);
                bool hasOrig = RequiredFieldValueCheck(fc, this.g_SourceOrig);

                // Permanent_Identifier values held as text get their format checked inside
                // RequiredFieldValueCheck; duplicates are checked below whenever the field exists.
                bool hasPermNum = RequiredFieldValueCheck(fc, this.g_PermID);
                // A missing field has been reported above and has no values to compare.
                if (fc.FindField(this.g_PermID) != -1)
                    DoGUIDUniquenessCheck(fc, this.g_PermID);

                //check to see if There are any records in the layer
                if (hasEventType && fc.FeatureCount(null) > 0)
                {
                    // The single EventType value of the layer, or -1 when it holds more than one.
                    int fcEvntTypVal = EventTypeUniquenessCheck(fc);

                    // the layer does not have unique record or a value set in the event table yet
                    if (fcEvntTypVal == -1)
                    {
                        errorCheckMsg = errorCheckMsg + layerName + ": The EventType field must contain the same value for every record. \n";
                    }
                    else
                    {
                        // Example: layer A, all 3, sets the value to 3; layer B, all 3, passes;
                        // layer C, all 5, is reported as differing from A.
                        if (previousEventtypeFieldValue == 0)
                        {
                            previousEventtypeFieldValue = fcEvntTypVal;
                            previousLayerName = layerName;
                        }
                        else
                        {
                            if (previousEventtypeFieldValue > 0 && previousEventtypeFieldValue != fcEvntTypVal)
                            {
                                errorCheckMsg = errorCheckMsg + layerName + " must contain the same value in the EventType field as " + previousLayerName + ". \n";
                            }
                        }
                    }
                }
            }
            else
            {
                errorCheckMsg = errorCheckMsg + layerName + " is not a valid geometry / feature type. \n";
            }
        }

        /// <summary>
        /// Appends a message and returns false when the field is missing or any feature holds a
        /// disallowed value; which values are disallowed depends on the field type.
        /// </summary>
        private bool RequiredFieldValueCheck(IFeatureClass fc, string fldNme)
        {
            //check to make sure they have the field
            int fldIdx = fc.FindField(fldNme);
            if (fldIdx == -1)
            {
                errorCheckMsg = errorCheckMsg + fc.AliasName + ": " + fldNme + " is a required field. \n";
                return false;
            }

            //check value within the field
            string errMsg = "";
            IField fld = fc.Fields.get_Field(fldIdx);
            IQueryFilter qf = new QueryFilterClass();
            // Numeric fields: EventType must be 1 or more, so a feature with 0 or -2 fails; other
            // numeric fields fail only on 0 or null.
            if (fld.Type == esriFieldType.esriFieldTypeInteger || fld.Type == esriFieldType.esriFieldTypeDouble || fld.Type == esriFieldType.esriFieldTypeSmallInteger)
            {
                if (fldNme == this.g_EventType)
                {
                    qf.WhereClause = fldNme + " is NULL OR " + fldNme + " < 1";
                    errMsg = fc.AliasName + ": The EventType field has to contain a positive integer. \n";
                }
                else
                {
                    qf.WhereClause = fldNme + " is NULL OR " + fldNme + " = 0";
                    errMsg = fc.AliasName + ": The " + fldNme + " field cannot have 0 or null values. \n";
                }
            }
            else if (fld.Type == esriFieldType.esriFieldTypeString) // a GUID held as text has to have its format checked
            {
                // A text Permanent_Identifier is checked by DoGUIDCheck, which adds its own
                // message for each bad value.
                if (fldNme == this.g_PermID)
                {
                    DoGUIDCheck(fc, this.g_PermID);
                }
                else
                {
                    qf.WhereClause = fldNme + " is NULL OR " + fldNme + " = ''";
                    errMsg = fc.AliasName + ": The " + fldNme + " field cannot have blank or null values. \n";
                }
            }
            else // other types
            {
                // Other types, such as GUID or date fields, are tested against null and an empty
                // string.
                qf.WhereClause = fldNme + " is NULL OR " + fldNme + " = ''";
                errMsg = fc.AliasName + ": The " + fldNme + " field cannot have blank or null values. \n";
            }

            // evaluate
            if (fc.FeatureCount(qf) >= 1)
            {
                // One matching feature is enough to fail the field; the message is written once,
                // not per feature.
                errorCheckMsg = errorCheckMsg + errMsg;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Table version for the linked HEM tables: every field type is tested for null or an empty
        /// string, and the dataset name heads the message.
        /// </summary>
        private bool RequiredFieldValueCheck(IDataset ds, string fldNme)
        {
            ITable tbl = ds as ITable;

            //check to make sure they have the field
            int fldIdx = tbl.FindField(fldNme);
            if (fldIdx == -1)
            {
                errorCheckMsg = errorCheckMsg + ds.Name + ": " + fldNme + " is a required field. \n";
                return false;
            }

            //check value within the field
            IField fld = tbl.Fields.get_Field(fldIdx);
            IQueryFilter qf = new QueryFilterClass();
            qf.WhereClause = fldNme + " is NULL OR " + fldNme + " = ''";

            // evaluate
            if (tbl.RowCount(qf) >= 1)
            {
                errorCheckMsg = errorCheckMsg + ds.Name + ": The " + fldNme + " field cannot have blank or null values. \n";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads every row and appends one message per value that isn't a braced GUID; returns true
        /// only when all pass. The pattern is "{", 8 hex digits, three groups of 4, then 12, joined
        /// by hyphens, "}", letters in either case. A GUID without braces fails, and so does a null
        /// value, whose text is empty.
        /// </summary>
        private bool DoGUIDCheck(IDataset ds, string fldNme)
        {
            string guid_regex = @"^\{[a-fA-F\d]{8}-([a-fA-F\d]{4}-){3}[a-fA-F\d]{12}\}$";

            ITable tbl = ds as ITable;
            // A recycling cursor reuses one row object; that works here because each value is read
            // before the next NextRow.
            ICursor c = tbl.Search(null, true);
            IRow row = c.NextRow();
            int isNotValidCount = 0;

            while (row != null)
            {
                //check value within field
                int fldIdx = tbl.Fields.FindField(fldNme);
                IField fld = tbl.Fields.get_Field(fldIdx);
                string value = row.get_Value(fldIdx).ToString();

                bool reqm = Regex.IsMatch(value, guid_regex);

                if (!reqm)
                {
                    this.errorCheckMsg = this.errorCheckMsg + ds.Name + ": " + fldNme + " " + value + " is not a valid GUID. \n";
                    isNotValidCount = isNotValidCount + 1;
                }

                row = c.NextRow();
            }
            // The cursor is released at once so its hold on the table ends now, not whenever the
            // garbage collector gets to it.
            c.Flush();
            if (Marshal.IsComObject(c)) Marshal.ReleaseComObject(c);

            if (isNotValidCount < 1)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Same format check for a feature class, reached from RequiredFieldValueCheck for text
        /// Permanent_Identifier fields.
        /// </summary>
        private bool DoGUIDCheck(IFeatureClass fc, string fldNme)
        {
            string guid_regex = @"^\{[a-fA-F\d]{8}-([a-fA-F\d]{4}-){3}[a-fA-F\d]{12}\}$";

            int fldIdx = fc.FindField(fldNme.ToUpper());
            IField fld = fc.Fields.get_Field(fldIdx);

            int isNotValidCount = 0;
            IFeature fe;
            IFeatureCursor c;
            c = fc.Search(null, false);
            fe = c.NextFeature();

            while (fe != null)
            {
                string value = fe.get_Value(fldIdx).ToString();

                bool reqm = Regex.IsMatch(value, guid_regex);

                if (!reqm)
                {
                    this.errorCheckMsg = this.errorCheckMsg + fc.AliasName + ": " + fldNme + " " + value + " is not a valid GUID. \n";
                    isNotValidCount = isNotValidCount + 1;
                }

                fe = c.NextFeature();
            }
            c.Flush();
            if (Marshal.IsComObject(c)) Marshal.ReleaseComObject(c);

            if (isNotValidCount < 1)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Reports duplicate values of a field. The distinct count from IDataStatistics is compared
        /// with the feature count, and only when they differ are the features scanned to name each
        /// repeated value once.
        /// </summary>
        private void DoGUIDUniquenessCheck(IFeatureClass fc, string fldNme)
        {
            IQueryFilter qfltr_a = new QueryFilterClass();
            IQueryFilter qfltr_f = new QueryFilterClass();
            int fcCount = fc.FeatureCount(qfltr_a);

            int fldIdx = fc.FindField(fldNme);

            ICursor c = fc.Search(null, false) as ICursor;

            IDataStatistics dataStats = new DataStatisticsClass();
            dataStats.Field = fldNme;
            dataStats.Cursor = c;
            IEnumerator e = dataStats.UniqueValues;
            e.Reset(); //move the cursor to the beginning of recordset
            // The loop only walks the enumerator; UniqueValueCount is read after it.
            while (e.MoveNext())
            {
                e.MoveNext();
            }

            //check if any duplicates/overlaps
            if (dataStats.UniqueValueCount != fcCount)
            {
                System.Collections.ArrayList outputList = new System.Collections.ArrayList();
                // loop through the features...find out how many are not the same as the count

                ICursor c1 = fc.Search(null, false) as ICursor;
                IRow row;

                String value = null;
                // Each value is counted with an equality where clause, single quotes doubled so
                // O'Neil becomes 'O''Neil'; outputList keeps a duplicate from being reported
                // twice.
                while ((row = c1.NextRow()) != null)
                {
                    value = row.get_Value(fldIdx).ToString();

                    qfltr_f.WhereClause = fldNme + " = '" + value.Replace("'", "''") + "'";
                    int count = fc.FeatureCount(qfltr_f);

                    if (count > 1 && !outputList.Contains(value))
                    {
                        this.errorCheckMsg = this.errorCheckMsg + fc.AliasName + ": " + fldNme + " " + value + " is not unique. \n";
                        outputList.Add(value);

                        // Data set is large - Dont bother looping the rest
                        if (fcCount > 10000)
                        {
                            outputList = null;
                            break;
                        }
                    }
                }
                c1.Flush();
                if (Marshal.IsComObject(c1)) Marshal.ReleaseComObject(c1);
            }
            c.Flush();
            if (Marshal.IsComObject(c)) Marshal.ReleaseComObject(c);
        }

        /// <summary>
        /// Table version, used on HEMMetadata and HEMSourceCitation. Example: values A, A, B, C
        /// give 4 rows and 3 distinct values, so the rows are scanned and A is reported once.
        /// </summary>
        private void DoGUIDUniquenessCheck(IDataset ds, string fldNme)
        {
            IQueryFilter qfltr_a = new QueryFilterClass();
            IQueryFilter qfltr_f = new QueryFilterClass();

            int tabCount = (ds as ITable).RowCount(qfltr_a);

            int fldIdx = (ds as ITable).FindField(fldNme);

            ITable tbl = ds as ITable;
            ICursor c = tbl.Search(null, true);

            IDataStatistics dataStats = new DataStatisticsClass();
            dataStats.Field = fldNme;
            dataStats.Cursor = c;
            IEnumerator e = dataStats.UniqueValues;
            e.Reset(); //move the cursor to the beginning of recordset
            while (e.MoveNext())
            {
                e.MoveNext();
            }

            //check if any duplicates/overlaps
            if (dataStats.UniqueValueCount != tabCount)
            {
                System.Collections.ArrayList outputList = new System.Collections.ArrayList();
                // loop through the features...find out how many are not the same as the count

                ICursor c1 = tbl.Search(null, true);
                IRow row;

                String value = null;
                while ((row = c1.NextRow()) != null)
                {
                    value = row.get_Value(fldIdx).ToString();

                    qfltr_f.WhereClause = fldNme + " = '" + value.Replace("'", "''") + "'";

                    if (tbl.RowCount(qfltr_f) > 1 && !outputList.Contains(value))
                    {
                        this.errorCheckMsg = this.errorCheckMsg + ds.Name + ": " + fldNme + " " + value + " is not unique. \n";
                        outputList.Add(value);

                        // Data set is large - Dont bother looping the rest
                        if (tabCount > 10000)
                        {
                            outputList = null;
                            break;
                        }
                    }
                }
                c1.Flush();
                if (Marshal.IsComObject(c1)) Marshal.ReleaseComObject(c1);
            }
            c.Flush();
            if (Marshal.IsComObject(c)) Marshal.ReleaseComObject(c);
        }

        /// <summary>
        /// Reports each Permanent_Identifier and Meta_ProcessID pair found in more than one row of
        /// the feature-to-metadata table; a Permanent_Identifier may repeat as long as its
        /// Meta_ProcessIDs differ.
        /// </summary>
        private void DoMetaPermGUIDUniquenessCheck(IDataset ds)
        {
            System.Collections.ArrayList outputList = new System.Collections.ArrayList();
            //check to make sure they have Permanent_Identifier and Meta_ProcessID fields
            int fldIdx_p = (ds as ITable).FindField(this.g_PermID);
            int fldIdx_m = (ds as ITable).FindField(this.g_MetaProcessID);

            // count rows
            IQueryFilter q = new QueryFilterClass();
            int tabCount = (ds as ITable).RowCount(q);

            // loop
            ITable tbl = ds as ITable;
            ICursor c = tbl.Search(null, true);
            IRow row;

            String value = null;
            while ((row = c.NextRow()) != null)
            {
                // Both values are joined as text into one key. Example: rows (P1, M1), (P1, M2),
                // (P1, M1) give keys P1M1, P1M2, P1M1, and P1M1 is reported.
                value = row.get_Value(fldIdx_p).ToString() +
                        row.get_Value(fldIdx_m).ToString();

                outputList.Add(value);

            }
            c.Flush();
            if (Marshal.IsComObject(c)) Marshal.ReleaseComObject(c);

            // check for duplicates
            var duplicates =
            from a in outputList.ToArray().Cast<string>()
            group a by a into grp
            select new { Pair = grp.Key, Count = grp.Count() } into x
            where x.Count >= 2
            select x;

            // Each key found twice or more gives one message; over 10000 rows only the first is
            // written.
            foreach (var dup in duplicates)
            {
                this.errorCheckMsg = this.errorCheckMsg + ds.Name + ": Permanent_Identifier + Meta_ProcessID " + dup.Pair + " is not unique. \n";

                // Data set is large - Dont bother looping the rest
                if (tabCount > 10000)
                {
                    outputList = null;
                    break;
                }
            }
        }

        /// <summary>
        /// Returns the EventType value when every feature holds the same one, else -1. The value is
        /// read from the first feature.
        /// </summary>
        private int EventTypeUniquenessCheck(IFeatureClass fc)
        {
            int result;

            int fldIdx = fc.FindField(g_EventType);
            IField fld = fc.Fields.get_Field(fldIdx);

            ICursor c = fc.Search(null, false) as ICursor;

            IDataStatistics dataStats = new DataStatisticsClass();
            dataStats.Field = g_EventType;
            dataStats.Cursor = c;
            IEnumerator e = dataStats.UniqueValues;
            e.Reset(); //move the cursor to the beginning of recordset
            while (e.MoveNext()) { e.MoveNext(); }
            //check if any duplicates/overlaps

            if (dataStats.UniqueValueCount == 1)
            {
                ICursor c1 = fc.Search(null, false) as ICursor;
                IRow row = c1.NextRow();
                // Integer values unbox straight to int; Double and SmallInteger go through
                // Convert, since a boxed double or short can't be cast to int directly. For any
                // other field type the result stays 0.
                int eventval = 0;
                // the layer does not have a value set in the event table yet
                if (fld.Type == esriFieldType.esriFieldTypeInteger)
                {
                    eventval = (int)row.get_Value(fldIdx);
                }
                else if (fld.Type == esriFieldType.esriFieldTypeDouble || fld.Type == esriFieldType.esriFieldTypeSmallInteger)
                {
                    eventval = Convert.ToInt32(row.get_Value(fldIdx));
                }

                result = eventval;
                if (Marshal.IsComObject(c1)) Marshal.ReleaseComObject(c1);
            }
            else
            {
                result = -1;
            }

            if (Marshal.IsComObject(c)) Marshal.ReleaseComObject(c);

            return result;
        }

        /// <summary>
        /// The button has two roles, told apart by its caption: "Cancel" while an export runs asks
        /// the worker to stop; "Close" removes subset layers and scratch datasets and closes the
        /// form.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (btnCancel.Text == "Cancel")
            {
                // Only sets the flag; the worker decides when to stop, and ProcessFinished
                // restores the buttons.
                this.AbortOperation = true;
            }
            else
            {
                if (this.fgdbScratchWksp != null)
                {
                    this.removeSubsetLayers();
                    this.deleteDatasets(this.fgdbScratchWksp);
                }

                this.Close();
            }
        }

        /// <summary>
        /// Runs on the UI thread after BuildXML returns, through Invoke from StartProcess.
        /// </summary>
        private void ProcessFinished()
        {
            if (AbortOperation)
            {
                System.Windows.Forms.MessageBox.Show(
                    "The ZIP file has been removed from: " + currentDirectory + "\\",
                    "Process cancelled", MessageBoxButtons.OK, MessageBoxIcon.Information);
                btnExport.Enabled = true;
                btnCancel.Text = "Close";
            }
            else
            {
                // Success is judged only by whether the output file exists; if it doesn't, the
                // form stays open for another try.
                FileInfo file = new FileInfo(fileStrm.Name);

                if (file.Exists)
                {
                    System.Windows.Forms.MessageBox.Show("The ZIP file has been saved to: " + currentDirectory + "\\" + txtTitle.Text + ".", "Process finished", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    updateGUIDelegate(100, "Process has finished.");
                    this.Close();
                }
                else
                {
                    btnExport.Enabled = true;
                    btnCancel.Text = "Close";
                }
            }

            // if there are subset tables and layers - remove it from the map
            if (this.fgdbScratchWksp != null)
            {
                // Subset layers leave the map after every run, aborted or not, and subsetSelected
                // is reset with them, so the next export validates the full geodatabase. The
                // scratch datasets stay until Clear, Close or another query.
                this.removeSubsetLayers();
            }
        }

        /// <summary>
        /// Called from the UI thread and from the worker; off the UI thread it calls itself again
        /// through Invoke, which waits until the controls are updated.
        /// </summary>
        private void UpdateGUI(int progress, object message)
        {
            if (this.progressBarExport.InvokeRequired)
            {
                UpdateGUIDelegate gui_del = new UpdateGUIDelegate(UpdateGUI);
                this.Invoke(gui_del,
                    new object[] { progress, message });
            }
            else
            {
                // progress must lie in the bar's range, 0 to 100 unless changed, or the setter
                // throws; message must be a string or null for the cast.
                progressBarExport.Value = progress;
                statusLabel.Text = (string)message;
            }
        }

        /// <summary>
        /// Asks for the .zip output path, creates the file, records the workspace path and subset
        /// flag and gathers the form's text boxes into the hashtable. Returns true only when the
        /// user confirms and nothing throws.
        /// </summary>
        private bool SaveSettings()
        {
            try
            {
                SaveFileDialog outXmlFile = new SaveFileDialog();
                outXmlFile.CheckPathExists = true;
                outXmlFile.OverwritePrompt = true;
                outXmlFile.DefaultExt = ".zip";
                outXmlFile.SupportMultiDottedExtensions = true;
                outXmlFile.Filter = "Compressed Zipped Files(*.zip)|*.zip";
                outXmlFile.AddExtension = true;

                // set default name of the file
                outXmlFile.FileName = this.txtTitle.Text;
                outXmlFile.RestoreDirectory = false;

                if (outXmlFile.ShowDialog() == DialogResult.OK)
                {
                    FileInfo file = new FileInfo(outXmlFile.FileName);
                    // OpenFile creates the file, or empties an existing one; it is closed at once,
                    // as BuildXML gets only the path.
                    fileStrm = outXmlFile.OpenFile() as FileStream;
                    string wsName = file.Name; // filename on the filesystem w extension
                    // The title box takes the chosen file name with its extension, e.g.
                    // "Events.zip", and CaptureUserInput stores that under txtTitle.
                    this.txtTitle.Text = wsName;
                    currentDirectory = System.Environment.CurrentDirectory;
                    fileStrm.Close();

                    // A subset is exported from the scratch geodatabase, a full run from the
                    // workspace found during validation. Hashtable.Add throws when a key is
                    // already present, and the catch below then shows the error and returns false.
                    if (subsetSelected)
                    {
                        this.hashtable.Add("workspace", fgdbScratchWksp.PathName);
                        this.hashtable.Add("subset", "Y");
                    }
                    else if (subsetSelected == false)
                    {
                        this.hashtable.Add("workspace", (this.workspaceList[idx] as IWorkspace).PathName);
                        this.hashtable.Add("subset", "N");
                    }

                    // Call the subroutine to obtain user input from the "form"
                    // and save it into the hashtable
                    CaptureUserInput();

                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show("An error occurred: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return false;
        }

        /// <summary>
        /// Adds one hashtable entry per TextBox on each tab page, keyed by the control's Name,
        /// looking one level into group boxes. Keys include txtAuthor, txtTitle and txtBxQuery, and
        /// txtCycleYear from the Event Dates group; a text box nested deeper is not read, and
        /// renaming one changes its key.
        /// </summary>
        private void CaptureUserInput()
        {
            // loop through the controls on the form
            foreach (Object t in this.tabControl1.TabPages)
            {
                foreach (Control p in ((Control)t).Controls)
                {
                    if (p is TextBox)
                    {
                        hashtable.Add(((TextBox)p).Name, ((TextBox)p).Text);
                    }
                    else if (p is GroupBox)
                    {
                        foreach (Control o in p.Controls)
                        {
                            if (o is TextBox)
                            {
                                hashtable.Add(((TextBox)o).Name, ((TextBox)o).Text);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Switches the three date boxes between the disabled, greyed "INLINE" state, which the
        /// designer sets as the default, and empty editable fields. Whatever text they hold is what
        /// CaptureUserInput records.
        /// </summary>
        private void chkBxInline_CheckedChanged(object sender, EventArgs e)
        {
            if (!chkBxInline.Checked)
            {
                // Enable
                this.lblCycleYear.ForeColor = SystemColors.ControlText;
                this.lblStartDate.ForeColor = SystemColors.ControlText;
                this.lblEndDate.ForeColor = SystemColors.ControlText;
                this.txtCycleYear.BackColor = SystemColors.Window;
                this.txtStartDate.BackColor = SystemColors.Window;
                this.txtEndDate.BackColor = SystemColors.Window;
                this.txtCycleYear.Text = "";
                this.txtStartDate.Text = "";
                this.txtEndDate.Text = "";
                this.txtCycleYear.ForeColor = SystemColors.ControlText;
                this.txtStartDate.ForeColor = SystemColors.ControlText;
                this.txtEndDate.ForeColor = SystemColors.ControlText;
                this.txtCycleYear.Enabled = true;
                this.txtStartDate.Enabled = true;
                this.txtEndDate.Enabled = true;
            }
            else
            {
                // Disable
                this.lblCycleYear.ForeColor = SystemColors.ControlDark;
                this.lblStartDate.ForeColor = SystemColors.ControlDark;
                this.lblEndDate.ForeColor = SystemColors.ControlDark;
                this.txtCycleYear.BackColor = SystemColors.InactiveBorder;
                this.txtStartDate.BackColor = SystemColors.InactiveBorder;
                this.txtEndDate.BackColor = SystemColors.InactiveBorder;
                this.txtCycleYear.ForeColor = SystemColors.ControlDark;
                this.txtStartDate.ForeColor = SystemColors.ControlDark;
                this.txtEndDate.ForeColor = SystemColors.ControlDark;
                this.txtCycleYear.Text = "INLINE";
                this.txtStartDate.Text = "INLINE";
                this.txtEndDate.Text = "INLINE";
                this.txtCycleYear.Enabled = false;
                this.txtStartDate.Enabled = false;
                this.txtEndDate.Enabled = false;
            }
        }

        /// <summary>
        /// Appends the double-clicked attribute name and a space, so clicks build a where clause:
        /// EventType, then "=", then typing 3 gives "EventType = 3".
        /// </summary>
        private void lstBxAttributes_DoubleClick(object sender, EventArgs e)
        {
            //listbox methods
            if (lstBxAttributes.SelectedItem != null && lstBxAttributes.SelectedItem.ToString().Length != 0)
            {
                txtBxQuery.AppendText(lstBxAttributes.SelectedItem.ToString() + " ");
            }
        }

        //clear button click event
        private void btnClear_Click(object sender, EventArgs e)
        {
            // Clears the query, the status text, the subset layers and scratch datasets, and
            // releases the scratch workspace object.
            txtBxQuery.Clear();

            if (updateGUIDelegate != null)
                updateGUIDelegate(0, "");

            if (this.fgdbScratchWksp != null)
            {
                this.removeSubsetLayers();
                this.deleteDatasets(this.fgdbScratchWksp);
                if (Marshal.IsComObject(this.fgdbScratchWksp)) Marshal.ReleaseComObject(this.fgdbScratchWksp);
            }
        }

        /// <summary>
        /// Forgets the subset state, counts and messages, then removes every map layer and
        /// standalone table whose name contains "_subset".
        /// </summary>
        private void removeSubsetLayers()
        {
            // With this false, the next export validates the full geodatabase again.
            subsetSelected = false;
            fcSubsetList = null;
            ptSubsetList = null;
            lnSubsetList = null;
            aSubsetList = null;

            // Table cleanup
            f2mTable = null;
            metTable = null;
            scTable = null;

            // count reset
            hemFeatureToMetadataCount = 0;
            areaCount = 0;
            pointCount = 0;
            lineCount = 0;
            errorCheckMsg = "";

            UID uid = new UIDClass();
            uid.Value = "{40A9E885-5533-11D0-98BE-00805F7CED21}";

            IEnumLayer eLayers = m_Map.get_Layers(uid, true);
            eLayers.Reset();
            ILayer layer = eLayers.Next();

            while (layer != null)
            {
                if (layer.Name.Contains("_subset"))
                {
                    m_Map.DeleteLayer(layer);
                }
                layer = eLayers.Next();
            }

            // Remove stand alone table
            for (int i = 0; i < m_standaloneTableCollection.StandaloneTableCount; i++)
            {
                if (m_standaloneTableCollection.get_StandaloneTable(i).Name.Contains("_subset"))
                {
                    m_standaloneTableCollection.RemoveStandaloneTable(m_standaloneTableCollection.get_StandaloneTable(i));
                    // Removing a table shifts the later ones down a place, so the index steps back
                    // to read the table now at i. Example: [A_subset, B_subset] removes A at 0, i
                    // goes to -1, the loop's increment brings it back to 0 and B is removed too.
                    i--;
                }
            }

            // Refreshes the table of contents and redraws the view so the removed layers and
            // tables disappear.
            m_mxDoc.UpdateContents();
            m_mxDoc.ActiveView.Refresh();
        }

        /// <summary>
        /// Deletes every dataset in the workspace, taking an exclusive schema lock on each first. A
        /// failed delete is shown and the loop goes on; any error outside that is dropped.
        /// </summary>
        private void deleteDatasets(IWorkspace ws)
        {
            try
            {
                IEnumDataset e = ws.get_Datasets(esriDatasetType.esriDTAny);
                IDataset d = e.Next();

                while (d != null)
                {
                    ISchemaLock schemaLock = d as ISchemaLock;
                    try
                    {
                        schemaLock.ChangeSchemaLock(esriSchemaLock.esriExclusiveSchemaLock);
                        d.Delete();
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                    finally
                    {
                        // The lock goes back to shared whether or not the delete worked.
                        schemaLock.ChangeSchemaLock(esriSchemaLock.esriSharedSchemaLock);
                    }
                    d = e.Next();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Applies the where clause to each listed event layer and copies the matching features
        /// into the scratch geodatabase as _subset layers. It then follows Permanent_Identifier
        /// into HEMFeatureToMetadata, its Meta_ProcessID into HEMMetadata and on into
        /// HEMSourceCitation, copying each match as a subset table and showing the totals.
        /// </summary>
        private void btnQuery_Click(object sender, EventArgs e)
        {
            if (updateGUIDelegate != null)
                updateGUIDelegate(0, "");

            // Any earlier subset leaves the map and the scratch geodatabase before a new one is
            // built.
            if (this.fgdbScratchWksp != null)
            {
                this.removeSubsetLayers();
                this.deleteDatasets(fgdbScratchWksp);
            }

            // Open FileGDB Scratch Workspace
            this.fgdbScratchWksp = this.OpenFileGdbScratchWorkspace();
            // A subset that an earlier dialog left in scratch is deleted as well, so that no later
            // copy clears the ones this query has made.
            this.deleteDatasets(fgdbScratchWksp);

            // The same text is applied to every layer, so it should name fields all of them have;
            // a layer where it fails yields no feature class and is skipped.
            string whereClause = txtBxQuery.Text;
            // Nothing is built without query text, a selected geodatabase and a readable event
            // list.
            if (this.txtBxQuery.Text != "" && cboFgdbList.SelectedIndex != -1 && this.lyrsList != null)
            {
                this.fcSubsetList = new ArrayList();
                this.ptSubsetList = new ArrayList();
                this.lnSubsetList = new ArrayList();
                this.aSubsetList = new ArrayList();

                ArrayList subsetArrayList_pid = new ArrayList();
                ArrayList subsetArrayList_mid = new ArrayList();
                ArrayList subsetArrayList_exist = new ArrayList();

                // Splits on each comma and each space, so "A_Events, B_Events" gives A_Events and
                // B_Events.
                string[] lyrNames = this.lyrsList.Split(", ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                // A fresh table for this query; its entries replace any left by an earlier
                // validation.
                hashtable = new Hashtable();
                hashtable.Add("evt2meta_total", 0);
                hashtable.Add("metadata_total", 0);
                hashtable.Add("source_citation_total", 0);

                // The counts and messages of an earlier validation are not the subset's, and the
                // checks of every subset layer add to one message.
                this.hemFeatureToMetadataCount = 0;
                this.areaCount = 0;
                this.pointCount = 0;
                this.lineCount = 0;
                this.errorCheckMsg = "";

                foreach (string s in lyrNames)
                {
                    // Create a query def based on a workspace and alphanumeric where clause
                    IQueryDef queryDef = this.createQueryDef(workspaceList[cboFgdbList.SelectedIndex] as IFeatureWorkspace, s, "*", whereClause);

                    // Create a feature class based on a workspace and query definition.
                    IFeatureClass fc = this.createQueryFC(workspaceList[cboFgdbList.SelectedIndex], queryDef, s + "_subset");

                    // createQueryFC has already added this layer's matching feature count to the
                    // shape totals, whether or not features are copied below.
                    if (fc != null)
                    {
                        // Only layers with matches are copied, added to the map and checked; the
                        // copy is named after the layer plus "_subset".
                        if (fc.FeatureCount(null) > 0)
                        {
                            IFeatureClass fCls = this.CreateFeatureClass(fc, fgdbScratchWksp, s + "_subset");
                            IFeatureLayer subsetLayer = new FeatureLayerClass();
                            subsetLayer.Name = fCls.AliasName;
                            subsetLayer.FeatureClass = fCls;
                            m_Map.AddLayer(subsetLayer);

                            if (this.fcSubsetList == null)
                            {
                                this.fcSubsetList = new ArrayList();
                                this.ptSubsetList = new ArrayList();
                                this.lnSubsetList = new ArrayList();
                                this.aSubsetList = new ArrayList();
                            }
                            // The grouping below uses the query class's shape type; any other
                            // shape type is kept only in the full list.
                            this.fcSubsetList.Add(subsetLayer.Name);

                            // group our subset layer by different shape types
                            switch (fc.ShapeType)
                            {
                                case esriGeometryType.esriGeometryPoint:
                                    this.ptSubsetList.Add(subsetLayer.Name);
                                    break;

                                case esriGeometryType.esriGeometryMultipoint:
                                    this.ptSubsetList.Add(subsetLayer.Name);
                                    break;

                                case esriGeometryType.esriGeometryPolygon:
                                    this.aSubsetList.Add(subsetLayer.Name);
                                    break;

                                case esriGeometryType.esriGeometryPolyline:
                                    this.lnSubsetList.Add(subsetLayer.Name);
                                    break;
                            }

                            //re-run checks
                            this.doFeatureClassChecks(subsetLayer.FeatureClass, subsetLayer.Name);
                        }

                        // Evaluate the query definition
                        ICursor p = queryDef.Evaluate();
                        // The query is evaluated again to collect each matching
                        // Permanent_Identifier, quoted with single quotes doubled, for the IN list
                        // built below.
                        int fldIdx_pid = p.FindField(this.g_PermID);
                        IRow row;

                        // A layer without the field, reported by its checks, adds no identifiers.
                        while (fldIdx_pid != -1 && (row = p.NextRow()) != null)
                        {
                            subsetArrayList_pid.Add("'" + row.get_Value(fldIdx_pid).ToString().Replace("'", "''") + "'");
                        }
                        p.Flush();
                    }
                }

                // add subset features to the hashtable
                hashtable.Add("ptSubsetArrList", this.ptSubsetList);
                hashtable.Add("lnSubsetArrList", this.lnSubsetList);
                hashtable.Add("aSubsetArrList", this.aSubsetList);

                // No identifier means no subset: the user is told, and subsetSelected stays false,
                // so an export would validate the full geodatabase.
                if (subsetArrayList_pid.Count < 1)
                {
                    System.Windows.Forms.MessageBox.Show("No subset of features has been selected!", "Query Attributes",
                        System.Windows.Forms.MessageBoxButtons.OKCancel,
                        System.Windows.Forms.MessageBoxIcon.Information);
                    return;
                }

                subsetSelected = true;

                // total up the number features for each shape type
                hashtable.Add("area_event_total", this.areaCount);
                hashtable.Add("line_event_total", this.lineCount);
                hashtable.Add("point_event_total", this.pointCount);
                hashtable.Add("eventtype", this.previousEventtypeFieldValue);


                // Example: identifiers {A} and {B} give Permanent_Identifier IN ('{A}','{B}').
                string evt2metaWhereClause = "Permanent_Identifier IN (" + String.Join(",", (string[])subsetArrayList_pid.ToArray(Type.GetType("System.String"))) + ")";

                // create a Feature To Metadata query def
                IQueryDef query_def_F2M = this.createQueryDef(workspaceList[cboFgdbList.SelectedIndex] as IFeatureWorkspace, "HEMFeatureToMetadata", "*", evt2metaWhereClause);

                // $$ Use the sql statment to create the FtoM tble on the fly..
                this.f2mTable = this.createQueryTable(workspaceList[cboFgdbList.SelectedIndex], query_def_F2M, f2mTableName);

                // add the subset tables onto the map
                if (this.f2mTable != null)
                {
                    // createQueryTable returns null when nothing matched, so the metadata and
                    // citation steps run only when the feature-to-metadata step found rows.
                    if (this.f2mTable.RowCount(null) > 0)
                    {
                        // add the subset table onto the map
                        m_tableCollection.AddTable(this.f2mTable);
                        m_mxDoc.UpdateContents();
                        hashtable["evt2meta_total"] = this.f2mTable.RowCount(null);
                        // Replaces the count the export compares against the feature totals with
                        // the subset's own count.
                        this.hemFeatureToMetadataCount = this.f2mTable.RowCount(null);
                    }

                    // if featToMeta has the record evaluate its meta process id list
                    ICursor f = query_def_F2M.Evaluate();
                    int fldIdx_dsid = f.FindField(this.g_MetaProcessID);
                    IRow rw;

                    // Meta_ProcessIDs of every matching link row, repeats included until the
                    // Distinct below removes them.
                    while ((rw = f.NextRow()) != null)
                    {
                        subsetArrayList_mid.Add(rw.get_Value(fldIdx_dsid).ToString());
                    }

                    System.Collections.ArrayList outputList = new System.Collections.ArrayList();
                    
                    // Take the unique list....
                    subsetArrayList_mid.ToArray().Distinct().ToList().ForEach(delegate(Object a) {
                        outputList.Add("'" + a.ToString().Replace("'", "''") + "'");
                    });

                    // Example: M1, M1, M2 become Meta_ProcessID IN ('M1','M2').
                    string metadataWhereClause = "Meta_ProcessID IN (" + String.Join(",", (string[])outputList.ToArray(Type.GetType("System.String"))) + ")";

                    // create a Metadata query def
                    IQueryDef query_def_md = this.createQueryDef(workspaceList[cboFgdbList.SelectedIndex] as IFeatureWorkspace, "HEMMetadata", "*", metadataWhereClause);

                    // $$ Use the sql statment to create the MD tble.
                    this.metTable = this.createQueryTable(workspaceList[cboFgdbList.SelectedIndex], query_def_md, metTableName);

                    // If featMeta has the record evaluate its meta process id list
                    if (this.metTable != null)
                    {
                        // add the subset table onto the map
                        m_tableCollection.AddTable(this.metTable);
                        m_mxDoc.UpdateContents();
                        hashtable["metadata_total"] = this.metTable.RowCount(null);
                    }
                    f.Flush();

                    // Evaluate the metadata query definition
                    ICursor w = query_def_md.Evaluate();
                    // Only Meta_ProcessIDs found in HEMMetadata go on to filter the citations, so
                    // a citation whose process is missing from the metadata table is not copied.
                    int fldIdx_id = w.FindField(this.g_MetaProcessID);
                    IRow metRow;

                    while ((metRow = w.NextRow()) != null)
                    {
                        subsetArrayList_exist.Add("'" + metRow.get_Value(fldIdx_id).ToString().Replace("'", "''") + "'");
                    }

                    string sourceWhereClause = "Meta_ProcessID IN (" + String.Join(",", (string[])subsetArrayList_exist.ToArray(Type.GetType("System.String"))) + ")";

                    // create a Source query def
                    IQueryDef query_def_sc = this.createQueryDef(workspaceList[cboFgdbList.SelectedIndex] as IFeatureWorkspace, "HEMSourceCitation", "*", sourceWhereClause);

                    // $$ Use the sql statment to create the Src table. filter based on the meta
                    this.scTable = this.createQueryTable(workspaceList[cboFgdbList.SelectedIndex], query_def_sc, scTableName);

                    // add the subset table onto the map
                    if (this.scTable != null)
                    {
                        m_tableCollection.AddTable(this.scTable);
                        m_mxDoc.UpdateContents();
                        hashtable["source_citation_total"] = this.scTable.RowCount(null);
                    }
                }

                // notify user
                System.Windows.Forms.MessageBox.Show("Point total: " + hashtable["point_event_total"].ToString() + System.Environment.NewLine +
                                                     "Line total: " + hashtable["line_event_total"].ToString() + System.Environment.NewLine +
                                                     "Area total: " + hashtable["area_event_total"].ToString() + System.Environment.NewLine +
                                                     "FeatureToMetadata total: " + hashtable["evt2meta_total"].ToString() + System.Environment.NewLine +
                                                     "Metadata total: " + hashtable["metadata_total"].ToString() + System.Environment.NewLine +
                                                     "Source Citation total: " + hashtable["source_citation_total"].ToString() + System.Environment.NewLine +
                                                     "The subset tables have been added to the map's Table of Contents Source and Display Tabs for review if needed.",
                                                     "Results", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Appends the clicked button's caption and a space as it stands, e.g. "Like " or "( ) ",
        /// then returns focus to the query box so typing can go on.
        /// </summary>
        private void operatorBtns_Click(object sender, EventArgs e)
        {
            txtBxQuery.AppendText(((Button)sender).Text + " ");
            txtBxQuery.Focus();
        }

        /*subroutines*/
        private string getFeatureClassNames(Workspace wksp)
        {
            // Returns the EVENT_NAME values of the rows whose MULTIROUTE_YN is "N", joined with ",
            // ", e.g. "A_Events, B_Events"; returns null after showing a message when the table
            // can't be opened or read.
            IFeatureWorkspace fws = (IFeatureWorkspace)wksp;
            try
            {
                ITable eventTable = fws.OpenTable("HEM_EVENT_TABLES");
                ICursor lyr_csr = eventTable.Search(null, true);
                IRow lyr_row = lyr_csr.NextRow();

                int nameFldIdx = eventTable.Fields.FindField("EVENT_NAME");
                string layerNameString = "";

                while (lyr_row != null)
                {
                    object multiRouteValue = lyr_row.get_Value(eventTable.Fields.FindField("MULTIROUTE_YN"));

                    if (multiRouteValue.ToString() == "N")// Note: We can not add multiRoute event layers!!!
                    {
                        layerNameString = layerNameString + lyr_row.get_Value(nameFldIdx) + ", ";
                    }
                    lyr_row = lyr_csr.NextRow();
                }
                if (Marshal.IsComObject(lyr_csr)) Marshal.ReleaseComObject(lyr_csr);

                // Drops the trailing ", ". With no qualifying row the string is empty, Remove
                // throws, and the catch reports the table and returns null.
                return layerNameString.Remove(layerNameString.Length - 2, 2);
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show("The HEM_EVENT_TABLES is missing or invalid.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
        }

        //combobox SelectedIndexChanged event...
        private void cboFgdbList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Runs on every selection change, including when PopulateFgdbList selects the first
            // entry; a null list leaves the label as it was.
            this.lyrsList = getFeatureClassNames(workspaceList[cboFgdbList.SelectedIndex]);
            if (lyrsList != null)
            {
                lblQuery.Text = "SELECT * FROM " + this.lyrsList + " WHERE:";
            }
        }

        /// <summary>
        /// Opens a query definition as a feature class named tableName in the source workspace and
        /// adds its feature count to the area, line or point total by shape type. Returns null when
        /// opening fails, for instance on an invalid where clause.
        /// </summary>
        private IFeatureClass createQueryFC(IWorkspace workspace, IQueryDef queryDef, string tableName)
        {
            IQueryName2 featureQueryName = new FeatureQueryNameClass();
            featureQueryName.PrimaryKey = "";
            featureQueryName.QueryDef = queryDef;

            IDatasetName datasetName = featureQueryName as IDatasetName;
            datasetName.WorkspaceName = ((ESRI.ArcGIS.Geodatabase.IDataset)workspace).FullName as IWorkspaceName;
            datasetName.Name = tableName;

            try
            {
                IFeatureClass queryFeatureClass = (datasetName as IName).Open() as IFeatureClass;
                if (queryFeatureClass.ShapeType == esriGeometryType.esriGeometryPolygon)
                    this.areaCount = areaCount + queryFeatureClass.FeatureCount(null);

                if (queryFeatureClass.ShapeType == esriGeometryType.esriGeometryPolyline)
                    this.lineCount = lineCount + queryFeatureClass.FeatureCount(null);

                if (queryFeatureClass.ShapeType == esriGeometryType.esriGeometryPoint || queryFeatureClass.ShapeType == esriGeometryType.esriGeometryMultipoint)
                    this.pointCount = pointCount + queryFeatureClass.FeatureCount(null);

                return queryFeatureClass;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Opens a query definition as a table and copies it into the scratch workspace under
        /// tableName. Returns the copy, or null when no row matched or anything failed.
        /// </summary>
        private ITable createQueryTable(IWorkspace workspace, IQueryDef queryDef, string tableName)
        {
            IQueryName2 tableQueryName = new TableQueryNameClass();
            tableQueryName.PrimaryKey = "";
            tableQueryName.QueryDef = queryDef;

            IDatasetName datasetName = tableQueryName as IDatasetName;
            datasetName.WorkspaceName = ((ESRI.ArcGIS.Geodatabase.IDataset)workspace).FullName as IWorkspaceName;
            datasetName.Name = tableName;

            try
            {
                ITable queryTable = (datasetName as IName).Open() as ITable;
                
                if (queryTable.RowCount(null) > 0)
                    return this.ConvertTable(queryTable, fgdbScratchWksp, tableName);
                else
                    return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Only fills in the definition: table name, field list ("*" for all) and where clause.
        /// Nothing is read until it is opened or evaluated.
        /// </summary>
        private IQueryDef createQueryDef(IFeatureWorkspace featureWorkspace, string tables, string subFields, string whereClause)
        {
            IQueryDef queryDef = featureWorkspace.CreateQueryDef() as IQueryDef;
            queryDef.Tables = tables;
            queryDef.SubFields = subFields;
            queryDef.WhereClause = whereClause;

            return queryDef;
        }

        /// <summary>
        /// Copies a feature class into outWorkspace under newName, or under the source name when
        /// newName is empty, and returns the copy. FieldChecker first validates the fields for the
        /// target workspace, and validatedFields is what the copy uses.
        /// </summary>
        public IFeatureClass CreateFeatureClass(IFeatureClass inFeatureClass, IWorkspace outWorkspace, String newName)
        {
            ESRI.ArcGIS.Geodatabase.IDataset inClassDataset = inFeatureClass as ESRI.ArcGIS.Geodatabase.IDataset;
            IFeatureClassName inFCName = inClassDataset.FullName as IFeatureClassName;
            IWorkspace inWorkspace = inClassDataset.Workspace;

            // Create a new output feature class from the original.
            IWorkspaceName outWorkspaceName = (outWorkspace as ESRI.ArcGIS.Geodatabase.IDataset).FullName as IWorkspaceName;
            IFeatureClassName outFCName = new FeatureClassName() as IFeatureClassName;
            IDatasetName outDatasetName = outFCName as ESRI.ArcGIS.Geodatabase.IDatasetName;
            outDatasetName.Name = newName == "" ? (inFCName as ESRI.ArcGIS.Geodatabase.IDatasetName).Name : newName;
            outDatasetName.WorkspaceName = outWorkspaceName;

            // Perform additional field validation.
            IFeatureWorkspace outFeatWs = outWorkspace as IFeatureWorkspace;

            // IObjectClassDescription to get the featureclass description and get the oid field for validation in overloaded IFieldChecker
            IObjectClassDescription objClassDesc = new FeatureClassDescriptionClass();
            IFieldChecker fieldChecker = new FieldCheckerClass();
            IFields inFields = inFeatureClass.Fields;
            fieldChecker.InputWorkspace = inWorkspace;
            fieldChecker.ValidateWorkspace = outWorkspace;
            IFields validatedFields;
            IEnumFieldError enumErrors;
            fieldChecker.Validate(inFields, out enumErrors, out validatedFields);

            // If the feature class already exists, clear the scratch workspace
            if ((outWorkspace as IWorkspace2).get_NameExists(esriDatasetType.esriDTFeatureClass, newName) == true)
            {
                // A name clash clears the whole scratch geodatabase, then a workspace is opened
                // again for this and later copies.
                deleteDatasets(fgdbScratchWksp);
                if (Marshal.IsComObject(fgdbScratchWksp)) Marshal.ReleaseComObject(fgdbScratchWksp);
                // The released workspace is opened again, as the later layers and tables are
                // copied into it.
                fgdbScratchWksp = OpenFileGdbScratchWorkspace();
            }

            IFeatureDataConverter fdc = new FeatureDataConverterClass();
            // A null query filter copies all features; 100 is the flush interval.
            fdc.ConvertFeatureClass(inFCName, null, null, outFCName, null, validatedFields, "", 100, 0);

            // Return the output feature class using a IName interface
            IName outName = outFCName as IName;
            return outName.Open() as IFeatureClass;
        }

        /// <summary>
        /// Table counterpart of CreateFeatureClass, used for the three linked subset tables; the
        /// fields are validated the same way before the copy.
        /// </summary>
        public ITable ConvertTable(ITable inTable, IWorkspace outWorkspace, String newName)
        {
            IDataset dsInTable = inTable as IDataset;
            IDatasetName dsnInTable = dsInTable.FullName as IDatasetName;
            IWorkspace wsInTable = dsInTable.Workspace;

            // Create a new output table name from the original
            IWorkspaceName outWorkspaceName = (outWorkspace as IDataset).FullName as IWorkspaceName;
            ITableName outTableName = new TableNameClass() as ITableName;
            IDatasetName outDatasetName = outTableName as IDatasetName;
            outDatasetName.Name = newName == "" ? dsnInTable.Name : newName;
            outDatasetName.WorkspaceName = outWorkspaceName;

            // Perform additional field validation.
            IFieldChecker fieldChecker = new FieldCheckerClass();
            IFields inFields = inTable.Fields;
            fieldChecker.InputWorkspace = wsInTable;
            fieldChecker.ValidateWorkspace = outWorkspace;
            IFields validatedFields;
            IEnumFieldError enumErrors;
            fieldChecker.Validate(inFields, out enumErrors, out validatedFields);

            IFeatureDataConverter fdc = new FeatureDataConverterClass();
            fdc.ConvertTable(dsnInTable, null, outDatasetName, validatedFields, "", 100, 0);

            // Return the output table using a IName interface
            IName outName = outTableName as IName;
            return outName.Open() as ITable;
        }

        /// <summary>
        /// The scratch workspace factory is created from its class, as BuildXML creates its
        /// workspace factory.
        /// </summary>
        public IWorkspace OpenFileGdbScratchWorkspace()
        {
            IScratchWorkspaceFactory2 pWorkspaceFactory = new ESRI.ArcGIS.DataSourcesGDB.FileGDBScratchWorkspaceFactoryClass();

            // Each call creates a new factory and returns the default scratch workspace it
            // provides.
            return pWorkspaceFactory.DefaultScratchWorkspace;
        }
    }
}
