/*
 * Drives the export dialog from the command's OnClick through a list of steps for the forms the
 * test expects, in order, and afterwards checks the zip and the texts it captured. The tests cover
 * an export with typed dates in the header, a damaged copy of the geodatabase that must raise each
 * validation message, and cancelling a long export. Validate wraps the error path. After the Error
 * box it also requires the dialog to be back with the status "Errors found..." and Build XML
 * enabled again.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

namespace HEM2XML.Tests
{
    public class DialogExportTests
    {
        [Fact]
        public void BuildXmlFromTheDialogPutsTypedDatesInTheHeader()
        {
            string zip = Path.Combine(Sample.NewFolder(), "Typed.zip");
            string finished = null;
            Ui.Run(Sample.Command(Sample.Gdb).OnClick,
                Ui.Dialog(form =>
                {
                    // With chkBxInline cleared, the typed year and dates must show up in the
                    // header, and the event records must carry no Cycle_Year element.
                    Ui.Find<CheckBox>(form, "chkBxInline").Checked = false;
                    Ui.Find<TextBox>(form, "txtCycleYear").Text = "2012";
                    // 3/7/2012 is read month first, so the header must hold 2012-03-07, not
                    // 2012-07-03.
                    Ui.Find<TextBox>(form, "txtStartDate").Text = "3/7/2012";
                    Ui.Find<TextBox>(form, "txtEndDate").Text = "12/31/2012";
                    Ui.Click(form, "btnExport");
                }),
                Ui.SaveAs(zip),
                Ui.MessageBox("Process finished", text => finished = text));

            Assert.Contains("Typed.zip", finished);
            XDocument doc = Sample.ReadZip(zip);
            Assert.Equal("2012", Sample.Header(doc, "cycle_year"));
            Assert.Equal("2012-03-07", Sample.Header(doc, "start_date"));
            Assert.Equal("2012-12-31", Sample.Header(doc, "end_date"));
            // Counts every element whose name ends in EventRecord: the sample's 2 area, 2 line and
            // 3 point events give 7.
            Assert.Equal(7, doc.Descendants().Count(e => e.Name.LocalName.EndsWith("EventRecord")));
            Assert.Empty(doc.Descendants(Sample.Evt + "Cycle_Year"));
        }

        [Fact]
        public void ValidationListsEachProblem()
        {
            string gdb = Sample.Copy();
            Sample.Edit(gdb, "HEM_POINT_EVENTS", t =>
            {
                // A GUID without braces: the sample uses the braced form, and this one must be
                // reported as not valid.
                t.Rows[0]["Permanent_Identifier"] = "A1B2C3D4-0001-4000-8000-000000000001";
                foreach (DataRow r in t.Rows)
                    r["EventType"] = 57003;
                // A factory code of 0 must fail the spatial reference check for the point table.
                t.ExtendedProperties["FactoryCode"] = "0";
                t.ExtendedProperties["SpatialReference"] = "WGS84";
            });
            // Copying row 0's identifier into row 1 makes HEM_LINE_EVENTS hold a duplicate.
            Sample.Edit(gdb, "HEM_LINE_EVENTS", t => t.Rows[1]["Permanent_Identifier"] = t.Rows[0]["Permanent_Identifier"]);
            // Only row 1 changes, so the area table holds mixed EventType values.
            Sample.Edit(gdb, "HEM_AREA_EVENTS", t => t.Rows[1]["EventType"] = 57002);
            // Names a table the geodatabase lacks; the message goes on with the geodatabase path,
            // so only its start is matched.
            Sample.Edit(gdb, "HEM_EVENT_TABLES", t => t.Rows.Add(5, "HEM_MISSING_EVENTS", "POINT", "N"));
            // Leaves one FeatureToMetadata row fewer than the feature records.
            Sample.Edit(gdb, "HEMFeatureToMetadata", t => t.Rows.RemoveAt(0));

            string errors = Validate(gdb);

            Assert.Contains("HEM_POINT_EVENTS: Permanent_Identifier A1B2C3D4-0001-4000-8000-000000000001 is not a valid GUID.", errors);
            Assert.Contains("HEM_LINE_EVENTS: Permanent_Identifier {A1B2C3D4-0002-4000-8000-000000000001} is not unique.", errors);
            Assert.Contains("HEM_AREA_EVENTS: The EventType field must contain the same value for every record.", errors);
            Assert.Contains("HEM_POINT_EVENTS must contain the same value in the EventType field as HEM_LINE_EVENTS.", errors);
            Assert.Contains("HEM_POINT_EVENTS must have a valid spatial reference.", errors);
            Assert.Contains("HEM_MISSING_EVENTS was not found in ", errors);
            Assert.Contains("The FeaturetoMetadata records must be equal to or greater than the total feature records.", errors);

            string noEvents = Sample.Copy();
            // Without HEM_EVENT_TABLES, two Error boxes are expected ahead of the dialog, so they
            // are passed as atStart.
            File.Delete(Path.Combine(noEvents, "HEM_EVENT_TABLES.xml"));
            Assert.Contains("No HEM_EVENT_TABLES found.", Validate(noEvents, Ui.MessageBox("Error"), Ui.MessageBox("Error")));
        }

        [Fact]
        public void CancelDeletesThePartialZipAndCloseEnds()
        {
            string zip = Path.Combine(Sample.NewFolder(), "Cancelled.zip");
            string status = null;
            string cancelText = null;
            bool enabled = false;
            // A large sample is used so that the export is still saving when Cancel is pressed.
            Ui.Run(Sample.Command(Sample.Large(3000)).OnClick,
                Ui.Dialog(form => Ui.Click(form, "btnExport")),
                Ui.SaveAs(zip),
                form =>
                {
                    // Returns false until a Form_Export shows a status starting with "Saving";
                    // only then is Cancel pressed.
                    if (!(form is Form_Export) || !Ui.Status(form).StartsWith("Saving"))
                        return false;
                    Ui.Find<Button>(form, "btnCancel").PerformClick();
                    return true;
                },
                Ui.MessageBox("Process cancelled"),
                Ui.Dialog(form =>
                {
                    status = Ui.Status(form);
                    enabled = Ui.Find<Button>(form, "btnExport").Enabled;
                    cancelText = Ui.Find<Button>(form, "btnCancel").Text;
                    Ui.Click(form, "btnCancel");
                }));

            // After cancelling, the partial zip must be gone and the status must read "Process
            // cancelled.". Build XML must be enabled again, and Cancel must have turned into
            // Close, which the last step clicks to end the dialog.
            Assert.False(File.Exists(zip));
            Assert.Equal("Process cancelled.", status);
            Assert.True(enabled);
            Assert.Equal("Close", cancelText);
        }

        /// <summary>Clicks Build XML on the geodatabase and returns the error box's text.</summary>
        private static string Validate(string gdb, params Func<Form, bool>[] atStart)
        {
            string errors = null;
            string status = null;
            bool enabled = false;
            // atStart comes first, for boxes shown before the dialog. Then come Build XML, the
            // Error box whose text is kept, and the dialog again, where its state is read before
            // it is closed.
            Ui.Run(Sample.Command(gdb).OnClick, atStart.Concat(new Func<Form, bool>[]
            {
                Ui.Dialog(form => Ui.Click(form, "btnExport")),
                Ui.MessageBox("Error", text => errors = text),
                Ui.Dialog(form =>
                {
                    status = Ui.Status(form);
                    enabled = Ui.Find<Button>(form, "btnExport").Enabled;
                    form.Close();
                })
            }).ToArray());
            Assert.Equal("Errors found...", status);
            Assert.True(enabled);
            return errors;
        }
    }
}
