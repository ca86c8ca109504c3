/*
 * Drives the program's MainForm without user input: it connects through a connection builder,
 * checks databases with DocumentDatabase, and then inspects the tree nodes, the pages from
 * DocumentedPages and their HTML. MessageBoxes closes modal message boxes and captures their text,
 * so the results of Connect failures and of OutputForm.CreateDocumentation can be asserted as
 * strings. FilterPreferences and ColorPreferences are static settings, so the tests that change
 * them put back the old value in finally blocks. Generation writes into a new folder under the
 * temp path, and every index link in every written file must name a file that was written.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using GarnoNix.Scribe;
using GarnoNix.Scribe.Business;
using GarnoNix.Scribe.Business.Html;
using GarnoNix.Scribe.UI;
using Xunit;

namespace GarnoNix.Tests
{
    /// <summary>The program's main window on the stand-in's default data, run under Xvfb.</summary>
    public class ScribeTests : IClassFixture<Server2008>
    {
        private readonly StandIn _standIn;

        public ScribeTests(Server2008 server)
        {
            _standIn = server.StandIn;
        }

        private static TreeView Tree(MainForm form)
        {
            // Find searches nested controls, and Single throws unless exactly one control is named
            // tvwPages.
            return (TreeView)form.Controls.Find("tvwPages", true).Single();
        }

        private MainForm ConnectedForm()
        {
            MainForm form = new MainForm();
            // Connect fills the tree with a server node whose children are the database nodes.
            form.Connect(_standIn.Builder());
            return form;
        }

        private static TreeNodeDocument DatabaseNode(MainForm form, string name)
        {
            // Database nodes are the children of the first root node, which is the server node.
            return Tree(form).Nodes[0].Nodes.Cast<TreeNodeDocument>().Single(node => node.Text == name);
        }

        private static string[] Texts(TreeNodeCollection nodes)
        {
            return nodes.Cast<TreeNode>().Select(node => node.Text).ToArray();
        }

        /// <summary>Runs an action, closing each message box it shows; returns their texts.</summary>
        private static List<string> MessageBoxes(Action action)
        {
            // The timer ticks on the UI thread. A modal box runs its own message loop, so the
            // ticks still fire while action is blocked on it.
            List<string> messages = new List<string>();
            using (Timer timer = new Timer { Interval = 50 })
            {
                timer.Tick += (sender, e) =>
                {
                    // ToList takes a copy first, because Close removes forms from
                    // Application.OpenForms while the loop is running.
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                    {
                        // This reads the box's text from the private field msgbox_text on the form
                        // whose type is named MessageBoxForm.
                        messages.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box));
                        box.Close();
                    }
                };
                timer.Start();
                // The timer is disposed when the using block ends, so a box shown after action
                // returns is not closed.
                action();
            }
            return messages;
        }

        private static List<string> Generate(MainForm form, string folder)
        {
            // The output form gets the same pages that the main form currently documents.
            OutputForm outputForm = new OutputForm { Pages = form.DocumentedPages() };
            outputForm.Controls.Find("txtFolderPath", true).Single().Text = folder;
            ((CheckBox)outputForm.Controls.Find("chkDisplayHtml", true).Single()).Checked = false;
            // The returned texts are the boxes CreateDocumentation shows, for example "Finished"
            // or an error naming the folder problem.
            return MessageBoxes(outputForm.CreateDocumentation);
        }

        [Fact]
        public void ProgramOpensWithTreeImagesInTheirOrder()
        {
            using (MainForm form = new MainForm())
            {
                ImageList images = Tree(form).ImageList;
                // There is one image for each TreeViewImage value, so each enum value can be used
                // as an index into the list.
                Assert.Equal(Enum.GetValues(typeof(TreeViewImage)).Length, images.Images.Count);
                Bitmap checkedBox = (Bitmap)images.Images[(int)TreeViewImage.CheckedBox];
                Bitmap uncheckedBox = (Bitmap)images.Images[(int)TreeViewImage.UncheckedBox];
                // The pixel at (8, 8) differs, which shows the checked and unchecked boxes are
                // different images.
                Assert.NotEqual(checkedBox.GetPixel(8, 8), uncheckedBox.GetPixel(8, 8));
                Assert.True(File.Exists(Document.RootFolderPath + "minus.jpg"));
            }
        }

        [Fact]
        public void ConnectListsTheDatabasesAndAFailedConnectSaysWhy()
        {
            using (MainForm form = ConnectedForm())
            {
                TreeNode serverNode = Tree(form).Nodes.Cast<TreeNode>().Single();
                // The server node's text is the address with the port after a comma, then the
                // product version in parentheses.
                Assert.Equal("127.0.0.1," + _standIn.Port + " (SQL Server 10.50.1600.1)", serverNode.Text);
                Assert.Equal(new[] { "Inventory", "Sales" }, Texts(serverNode.Nodes));
                Assert.All(serverNode.Nodes.Cast<TreeNode>(), node => Assert.Equal((int)TreeViewImage.UncheckedBox, node.ImageIndex));
                // Before any database is checked, only the server page is documented.
                Assert.Single(form.DocumentedPages());

                List<string> messages = MessageBoxes(() => form.Connect(_standIn.Builder(password: "wrong")));

                // The failed login is shown in a box and does not throw.
                Assert.StartsWith("Login failed for user 'scribe'.", messages.Single());
                // A failed connect leaves the earlier server node in place as the tree's first
                // node.
                Assert.Same(serverNode, Tree(form).Nodes[0]);
            }
        }

        [Fact]
        public void CheckingADatabaseBuildsItsPagesAndUncheckingDropsThem()
        {
            using (MainForm form = ConnectedForm())
            {
                TreeNodeDocument sales = DatabaseNode(form, "Sales");

                form.DocumentDatabase(sales, true);

                Assert.Equal((int)TreeViewImage.CheckedBox, sales.ImageIndex);
                Assert.Equal(new[] { "Schemas", "Tables", "Views", "Stored Procedures", "Functions", "Indexes", "Triggers", "Columns", "Parameters", "Default Values", "Data Types" }, Texts(sales.Nodes));
                // Nodes[1] is the Tables group, as the category list above shows.
                Assert.Equal(new[] { "Customer", "Order" }, Texts(sales.Nodes[1].Nodes));
                Assert.Equal(new[] { "trOrder_Insert", "trSchemaChanges" }, Texts(sales.Nodes[6].Nodes));
                int salesPages = form.DocumentedPages().Count(page => page.htmlDocument.RootDatabase != null);
                // The expected count adds up to 25. Only pages whose document has a RootDatabase
                // are counted.
                Assert.Equal(1 + 11 + 2 + 1 + 2 + 2 + 4 + 2, salesPages);

                form.DocumentDatabase(sales, false);

                Assert.Equal((int)TreeViewImage.UncheckedBox, sales.ImageIndex);
                Assert.Empty(sales.Nodes);
                // Unchecking drops every page built for Sales and leaves only the server page.
                Assert.Equal(new[] { DocumentType.Server }, form.DocumentedPages().Select(page => page.Type).ToArray());
            }
        }

        [Fact]
        public void PagesShowTheirObjectsAndPageLinksSelectTheirNodes()
        {
            using (MainForm form = ConnectedForm())
            {
                TreeNodeDocument sales = DatabaseNode(form, "Sales");
                form.DocumentDatabase(sales, true);
                form.DocumentDatabase(DatabaseNode(form, "Inventory"), true);

                foreach (Page page in form.DocumentedPages())
                {
                    string html = page.htmlDocument.GetHtml();
                    Assert.Contains("</html>", html);
                    // The first word of the node's text must appear, HTML-encoded, on its own
                    // page.
                    Assert.Contains(WebUtility.HtmlEncode(page.treeNode.Text.Split(' ')[0]), html);
                    // Names are escaped wherever they stand, and each style rule stands alone.
                    Assert.DoesNotContain("Product&Quantity", html);
                    Assert.DoesNotContain("};", html);
                }
                Assert.Contains("<td>nvarchar(max)</td>", form.DocumentedPages().Single(page => page.treeNode.Text == "Product").htmlDocument.GetHtml());
                Assert.Contains("<td>Instead</td><td>True</td>", form.DocumentedPages().Single(page => page.treeNode.Text == "trLowStock_Update").htmlDocument.GetHtml());
                // Each space in a description is written as "&nbsp; ".
                Assert.Contains("Full&nbsp; name&nbsp; of&nbsp; the&nbsp; customer.", form.DocumentedPages().Single(page => page.treeNode.Text == "Customer").htmlDocument.GetHtml());

                // The link's host names the page file. Following it selects Order, the second node
                // under Tables.
                Assert.True(form.FollowLink(new Uri("http://index.Sales.Sales.table.Order.html")));
                Assert.Same(sales.Nodes[1].Nodes[1], Tree(form).SelectedNode);
                // This link is spelled in lower case and still selects the Tables node.
                Assert.True(form.FollowLink(new Uri("http://index.sales.tables.html")));
                Assert.Same(sales.Nodes[1], Tree(form).SelectedNode);
                // An address that names no page is not followed, and the result is false.
                Assert.False(form.FollowLink(new Uri("http://www.garnonix.com")));
            }
        }

        [Fact]
        public void GenerateWritesEveryPageWithImagesAndWorkingLinks()
        {
            using (MainForm form = ConnectedForm())
            {
                form.DocumentDatabase(DatabaseNode(form, "Sales"), true);
                form.DocumentDatabase(DatabaseNode(form, "Inventory"), true);
                string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                Directory.CreateDirectory(folder);

                Assert.Equal(new[] { "Finished" }, Generate(form, folder));

                string[] files = Directory.GetFiles(folder).Select(Path.GetFileName).ToArray();
                // GetFiles lists only the top folder, so the images subfolder is not counted, and
                // each page gives one file.
                Assert.Equal(form.DocumentedPages().Count, files.Length);
                Assert.Contains("index.html", files);
                // JPEG data begins with the byte 0xFF, so plus.jpg was written with image data in
                // it.
                Assert.Equal(0xFF, File.ReadAllBytes(Path.Combine(folder, "images", "plus.jpg"))[0]);
                Assert.True(File.Exists(Path.Combine(folder, "images", "minus.jpg")));
                foreach (string file in files)
                {
                    foreach (Match link in Regex.Matches(File.ReadAllText(Path.Combine(folder, file)), "href=\"(index[^\"]*)\""))
                    {
                        // Links are HTML-decoded first, since names in them may be written as
                        // entities.
                        Assert.True(files.Contains(WebUtility.HtmlDecode(link.Groups[1].Value)), file + " links to " + link.Groups[1].Value);
                    }
                }

                // A second run into the same folder is refused, because the folder now holds the
                // first run's files.
                Assert.Equal(new[] { "Error: Target folder is not empty" }, Generate(form, folder));
                Assert.Equal(new[] { "Error: Specified directory doesn't exist" }, Generate(form, Path.Combine(folder, "missing")));
            }
        }

        [Fact]
        public void PageKindsLeftOutLeaveTreeAndOutput()
        {
            using (MainForm form = ConnectedForm())
            {
                TreeNodeDocument sales = DatabaseNode(form, "Sales");
                form.DocumentDatabase(sales, true);
                try
                {
                    // ChangeFilter changes a static setting and rebuilds the tree and the pages
                    // from it.
                    form.ChangeFilter(filter => filter.SetShowTablesPage = false);

                    Assert.False(FilterPreferences.ShowTablesPage);
                    Assert.DoesNotContain("Tables", Texts(sales.Nodes));
                    Assert.DoesNotContain(form.DocumentedPages(), page => page.Type == DocumentType.Tables || page.Type == DocumentType.Table);
                    // The database page must also drop its link to the Tables page, not just the
                    // page itself.
                    Assert.DoesNotContain("index.Sales.tables.html", form.DocumentedPages().Single(page => page.Type == DocumentType.Database).htmlDocument.GetHtml());
                    Assert.DoesNotContain(form.DocumentedPages(), page => page.htmlDocument.GetHtml().Contains(".table.Customer.html"));
                }
                finally
                {
                    // The static filter is restored even when an assert fails, so other tests see
                    // the Tables pages.
                    form.ChangeFilter(filter => filter.SetShowTablesPage = true);
                }
                Assert.Contains("Tables", Texts(sales.Nodes));
            }
        }

        [Fact]
        public void ColoursRebuildThePages()
        {
            using (MainForm form = ConnectedForm())
            {
                form.DocumentDatabase(DatabaseNode(form, "Sales"), true);
                // This holds on to the page's Document so that, after ApplyColors, the same object
                // can be read again.
                Document tables = form.DocumentedPages().Single(page => page.Type == DocumentType.Tables).htmlDocument;
                Assert.DoesNotContain("#010203", tables.GetHtml());
                Color evenRow = ColorPreferences.EvenRow;
                try
                {
                    ColorPreferences.EvenRow = Color.FromArgb(1, 2, 3);

                    form.ApplyColors();

                    // ApplyColors changes the existing documents in place, and GetHtml now writes
                    // the new colour.
                    Assert.Contains("#010203", tables.GetHtml());
                }
                finally
                {
                    // ColorPreferences is static, so the old colour goes back even if the test
                    // fails.
                    ColorPreferences.EvenRow = evenRow;
                }
            }
        }
    }
}
