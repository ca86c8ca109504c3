/*
 * Drives the main window: a tree of documentation pages on the left and the selected page's HTML
 * in the browser on the right. Connect builds a server node with one unchecked node per database.
 * Clicking a database's box image loads its catalog and adds child nodes through
 * CreateDatabasePages, and AddPage pairs each node with its document. ShouldDocument marks a page
 * as checked and chosen for output, and DocumentedPages hands those pages to the generate dialog.
 * Filter and colour changes from the Options menu rebuild or redraw the pages, and links clicked
 * inside a page become tree selections.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GarnoNix.Scribe.Business;
using GarnoNix.Scribe.Business.Html;
using GarnoNix.Scribe.UI;
using GarnoNix.SqlServer;

namespace GarnoNix.Scribe
{
    /// <summary>
    /// The main window: the tree of the server's pages and the page view.
    /// </summary>
    partial class MainForm : MainFormBusiness
    {
        /// <summary>
        /// Document of the connected server; it is replaced only once a new connection and its
        /// database list have both loaded.
        /// </summary>
        private ServerDocument _serverDocument;

        public MainForm()
        {
            InitializeComponent();

            // The images are added in TreeViewImage order.
            imgTree.Images.AddRange(new Image[] { Properties.Resources.Server, Properties.Resources.CheckedBox, Properties.Resources.UncheckedBox, Properties.Resources.Folder, Properties.Resources.Table, Properties.Resources.View, Properties.Resources.StoredProcedure, Properties.Resources.Function, Properties.Resources.Index });

            // The pages shown here find their expand and collapse images in this folder.
            Document.RootFolderPath = Path.Combine(Path.GetTempPath(), "GarnoNix.Scribe") + Path.DirectorySeparatorChar;
            // Creating a folder that already exists does nothing, and the folder must exist before
            // the plus and minus images are saved into it.
            Directory.CreateDirectory(Document.RootFolderPath);
            ((Image)Properties.Resources.ResourceManager.GetObject("plus")).Save(Document.RootFolderPath + "plus.jpg", ImageFormat.Jpeg);
            ((Image)Properties.Resources.ResourceManager.GetObject("minus")).Save(Document.RootFolderPath + "minus.jpg", ImageFormat.Jpeg);

            // Each Page Kinds item starts checked as the saved filter says, and toggling it later
            // goes through ChangeFilter with the matching setter.
            AddPageKind(mnuSchemasPage, FilterPreferences.ShowSchemasPage, (filter, show) => filter.SetShowSchemasPage = show);
            AddPageKind(mnuTablesPage, FilterPreferences.ShowTablesPage, (filter, show) => filter.SetShowTablesPage = show);
            AddPageKind(mnuViewsPage, FilterPreferences.ShowViewsPage, (filter, show) => filter.SetShowViewsPage = show);
            AddPageKind(mnuStoredProceduresPage, FilterPreferences.ShowStoredProceduresPage, (filter, show) => filter.SetShowStoredProceduresPage = show);
            AddPageKind(mnuFunctionsPage, FilterPreferences.ShowFunctionsPage, (filter, show) => filter.SetShowFunctionsPage = show);
            AddPageKind(mnuIndexesPage, FilterPreferences.ShowIndexesPage, (filter, show) => filter.SetShowIndexesPage = show);
            AddPageKind(mnuTriggersPage, FilterPreferences.ShowTriggersPage, (filter, show) => filter.SetShowTriggersPage = show);
            AddPageKind(mnuColumnsPage, FilterPreferences.ShowColumnsPage, (filter, show) => filter.SetShowColumnsPage = show);
            AddPageKind(mnuParametersPage, FilterPreferences.ShowParametersPage, (filter, show) => filter.SetShowParametersPage = show);
            AddPageKind(mnuDefaultValuesPage, FilterPreferences.ShowDefaultValuesPage, (filter, show) => filter.SetShowDefaultValuesPage = show);
            AddPageKind(mnuDataTypesPage, FilterPreferences.ShowDataTypesPage, (filter, show) => filter.SetShowDataTypesPage = show);
        }

        #region Connecting

        /// <summary>
        /// Replaces the tree with the server's node and one unchecked node per database. A failed
        /// connect shows its message and leaves the window as it was.
        /// </summary>
        internal void Connect(SqlConnectionStringBuilder connectionStringBuilder)
        {
            if (_server != null)
            {
                _server.Disconnect();
            }
            // The new server and its document stay in locals until Connect and LoadDatabaseList
            // both succeed, so a failure returns before _server, _serverDocument or the tree
            // change.
            Server server = new Server(connectionStringBuilder);
            ServerDocument serverDocument = new ServerDocument(server);
            try
            {
                serverDocument.Connect();
                serverDocument.LoadDatabaseList();
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            _server = server;
            _serverDocument = serverDocument;
            // The server page is marked for output, so DocumentedPages includes it.
            _serverDocument.ShouldDocument = true;

            ClearPages(null);
            tvwPages.Nodes.Clear();
            TreeNodeDocument serverNode = new TreeNodeDocument { Text = _serverDocument.DisplayName, Image = TreeViewImage.Server };
            AddPage(serverNode, _serverDocument);
            foreach (DatabaseDocument databaseDocument in _serverDocument.databaseDocuments)
            {
                TreeNodeDocument databaseNode = new TreeNodeDocument { Text = databaseDocument.DisplayName };
                // Databases start unchecked and without children; their pages are built only when
                // the box is checked, in DocumentDatabase.
                databaseNode.SetDatabaseCheckbox(false);
                serverNode.Nodes.Add(databaseNode);
                AddPage(databaseNode, databaseDocument);
            }
            tvwPages.Nodes.Add(serverNode);
            serverNode.Expand();
            // Setting SelectedNode raises AfterSelect, which calls ShowPage as well.
            tvwPages.SelectedNode = serverNode;
            ShowPage(serverNode);
        }

        private void mnuConnect_Click(object sender, EventArgs e)
        {
            // A null builder leaves the current connection and tree as they are.
            SqlConnectionStringBuilder connectionStringBuilder = GetSqlConnectionStringBuilder();
            if (connectionStringBuilder != null)
            {
                Connect(connectionStringBuilder);
            }
        }

        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Exit and the window's close button both end here, so an open server is disconnected
            // when the form closes.
            if (_server != null)
            {
                _server.Disconnect();
            }
        }

        #endregion

        #region Databases

        /// <summary>
        /// Checking a database loads its catalog and builds its pages; unchecking drops them.
        /// </summary>
        internal void DocumentDatabase(TreeNodeDocument databaseNode, bool shouldDocument)
        {
            // tvwPages_NodeMouseClick calls this only after testing for DocumentType.Database, so
            // the cast holds for that caller.
            DatabaseDocument databaseDocument = (DatabaseDocument)GetHtmlDocument(databaseNode);
            if (shouldDocument)
            {
                try
                {
                    databaseDocument.RootDatabase.LoadDatabaseInformation();
                }
                catch (Exception exception)
                {
                    MessageBox.Show(exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Returning here skips SetDatabaseCheckbox, so a database whose catalog fails
                    // to load stays unchecked and without child nodes.
                    return;
                }
                CreateDatabasePages(databaseNode, databaseDocument);
            }
            else
            {
                // Pages whose document has this RootDatabase are dropped from output, so
                // DocumentedPages no longer hands them to Generate Documentation.
                foreach (Page page in Pages.Where(page => page.htmlDocument.RootDatabase == databaseDocument.RootDatabase))
                {
                    page.htmlDocument.ShouldDocument = false;
                }
                ClearPages(databaseDocument.RootDatabase);
                databaseNode.Nodes.Clear();
            }
            databaseNode.SetDatabaseCheckbox(shouldDocument);
        }

        /// <summary>
        /// Builds the database's pages anew, with a node for each page kind the filter enables.
        /// </summary>
        private void CreateDatabasePages(TreeNode databaseNode, DatabaseDocument databaseDocument)
        {
            // Clearing first lets ChangeFilter call this again for an already checked database
            // without doubling its nodes or pages.
            ClearPages(databaseDocument.RootDatabase);
            databaseNode.Nodes.Clear();
            databaseDocument.ClearHtmlPages();
            databaseDocument.CreateHtmlPages();
            databaseDocument.Invalidate();
            // Marks the database itself as checked, since Connect paired its node with this
            // document; CheckedDatabaseNodes and the next click's toggle read this flag.
            databaseDocument.ShouldDocument = true;

            // Child nodes follow this fixed order, and a kind switched off in the filter gets no
            // node and no page.
            if (FilterPreferences.ShowSchemasPage)
                AddNode(databaseNode, databaseDocument.SchemasDocument, TreeViewImage.Folder);
            if (FilterPreferences.ShowTablesPage)
                AddFolder(databaseNode, databaseDocument.TablesDocument, databaseDocument.TableDocuments, TreeViewImage.Table);
            if (FilterPreferences.ShowViewsPage)
                AddFolder(databaseNode, databaseDocument.ViewsDocument, databaseDocument.ViewDocuments, TreeViewImage.View);
            if (FilterPreferences.ShowStoredProceduresPage)
                AddFolder(databaseNode, databaseDocument.StoredProceduresDocument, databaseDocument.StoredProcedureDocuments, TreeViewImage.StoredProcedure);
            if (FilterPreferences.ShowFunctionsPage)
                AddFolder(databaseNode, databaseDocument.FunctionsDocument, databaseDocument.FunctionDocuments, TreeViewImage.Function);
            if (FilterPreferences.ShowIndexesPage)
                AddFolder(databaseNode, databaseDocument.IndexesDocument, databaseDocument.IndexDocuments, TreeViewImage.Index);
            // Each trigger node reuses the Folder image, as the image list filled in the
            // constructor has no trigger image.
            if (FilterPreferences.ShowTriggersPage)
                AddFolder(databaseNode, databaseDocument.TriggersDocument, databaseDocument.TriggerDocuments, TreeViewImage.Folder);
            if (FilterPreferences.ShowColumnsPage)
                AddNode(databaseNode, databaseDocument.ColumnsDocument, TreeViewImage.Folder);
            if (FilterPreferences.ShowParametersPage)
                AddNode(databaseNode, databaseDocument.ParametersDocument, TreeViewImage.Folder);
            if (FilterPreferences.ShowDefaultValuesPage)
                AddNode(databaseNode, databaseDocument.DefaultValuesDocument, TreeViewImage.Folder);
            if (FilterPreferences.ShowDataTypesPage)
                AddNode(databaseNode, databaseDocument.DataTypesDocument, TreeViewImage.Folder);
        }

        /// <summary>
        /// Each added node's document is marked for output and paired with the node through
        /// AddPage, so DocumentedPages picks it up.
        /// </summary>
        private TreeNode AddNode(TreeNode parentNode, Document document, TreeViewImage image)
        {
            TreeNodeDocument node = new TreeNodeDocument { Text = document.DisplayName, Image = image };
            parentNode.Nodes.Add(node);
            document.ShouldDocument = true;
            AddPage(node, document);
            return node;
        }

        /// <summary>
        /// The folder node gets the Folder image and its children the kind's image; an empty
        /// sequence still leaves an empty folder node.
        /// </summary>
        private void AddFolder(TreeNode parentNode, Document folderDocument, IEnumerable<Document> documents, TreeViewImage image)
        {
            TreeNode folderNode = AddNode(parentNode, folderDocument, TreeViewImage.Folder);
            foreach (Document document in documents)
            {
                AddNode(folderNode, document, image);
            }
        }

        private IEnumerable<TreeNodeDocument> CheckedDatabaseNodes
        {
            get
            {
                // A database counts as checked when its page's ShouldDocument is set. ToList takes
                // a snapshot, because ChangeFilter calls ClearPages and AddPage while it loops
                // over this result.
                return Pages.Where(page => page.Type == DocumentType.Database && page.htmlDocument.ShouldDocument).Select(page => (TreeNodeDocument)page.treeNode).ToList();
            }
        }

        private void tvwPages_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Only a click on a database node's box image toggles it.
            Document document = GetHtmlDocument(e.Node);
            // The box is drawn as the node image, so clicks on the label only select; the null
            // test covers nodes with no document.
            if (document != null && document.DocumentType == DocumentType.Database && tvwPages.HitTest(e.Location).Location == TreeViewHitTestLocations.Image)
            {
                DocumentDatabase((TreeNodeDocument)e.Node, !document.ShouldDocument);
            }
        }

        #endregion

        #region Pages

        private void ShowPage(TreeNode node)
        {
            SetActivePage(node);
            // SetActivePage can leave no active page, as when ApplyColors passes a null
            // SelectedNode; the browser then keeps its old content.
            if (_activePage != null)
            {
                webPage.DocumentText = _activePage.htmlDocument.GetHtml();
            }
        }

        private void tvwPages_AfterSelect(object sender, TreeViewEventArgs e)
        {
            ShowPage(e.Node);
        }

        /// <summary>
        /// A link to one of the pages selects that page's node. Returns whether the link was a page
        /// link, whose navigation is then cancelled.
        /// </summary>
        internal bool FollowLink(Uri url)
        {
            string pageUrl = url.GetLeftPart(UriPartial.Authority).ToLower();
            if (!pageUrl.StartsWith("http://index"))
            {
                return false;
            }
            TreeNode node = GetTreeNode(pageUrl);
            if (node != null)
            {
                tvwPages.SelectedNode = node;
            }
            // Page links are cancelled even when no node matches.
            return true;
        }

        private void webPage_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            e.Cancel = FollowLink(e.Url);
        }

        /// <summary>
        /// The pages that Generate Documentation writes: the server's and the checked databases'.
        /// </summary>
        internal List<Page> DocumentedPages()
        {
            return Pages.Where(page => page.htmlDocument.ShouldDocument).ToList();
        }

        private void mnuGenerate_Click(object sender, EventArgs e)
        {
            OutputForm outputForm = new OutputForm();
            // The dialog gets a list built when it opens, so later checks do not change it.
            outputForm.Pages = DocumentedPages();
            outputForm.ShowDialog(this);
        }

        #endregion

        #region Preferences

        private void AddPageKind(ToolStripMenuItem menuItem, bool show, Action<FilterPreferences, bool> setShow)
        {
            // Checked is set before the handler is attached, so the start-up value triggers no
            // ChangeFilter; CheckOnClick makes each click flip Checked and raise CheckedChanged.
            menuItem.Checked = show;
            menuItem.CheckOnClick = true;
            // The handler reads menuItem.Checked after the flip, so setShow receives the new
            // state.
            menuItem.CheckedChanged += (sender, e) => ChangeFilter(filter => setShow(filter, menuItem.Checked));
        }

        /// <summary>
        /// Saves a changed copy of the filter, then rebuilds the checked databases' pages.
        /// </summary>
        internal void ChangeFilter(Action<FilterPreferences> change)
        {
            // The current preferences are copied into a fresh object and changed there before
            // saving, so only the one setting differs.
            FilterPreferences filterPreferences = FilterPreferences.CreateFilterPreferences();
            FilterPreferences.GetFilterPreferences().Copy(filterPreferences);
            change(filterPreferences);
            FilterPreferences.SaveFilterPreferences(filterPreferences);

            // Only checked databases are rebuilt; unchecked ones have no child nodes to change.
            foreach (TreeNodeDocument databaseNode in CheckedDatabaseNodes)
            {
                CreateDatabasePages(databaseNode, (DatabaseDocument)GetHtmlDocument(databaseNode));
            }
            InvalidatePages(null);
        }

        private void ChooseColor(Color color, Action<Color> setColor)
        {
            using (ColorDialog colorDialog = new ColorDialog())
            {
                colorDialog.Color = color;
                // Cancel leaves the colour and the pages untouched.
                if (colorDialog.ShowDialog(this) == DialogResult.OK)
                {
                    setColor(colorDialog.Color);
                    ApplyColors();
                }
            }
        }

        /// <summary>
        /// Rebuilds the pages in the current colours and redraws the shown one.
        /// </summary>
        internal void ApplyColors()
        {
            InvalidatePages(null);
            // SelectedNode is null before any connection, a case ShowPage tolerates.
            ShowPage(tvwPages.SelectedNode);
        }

        private void mnuDefaultColor_Click(object sender, EventArgs e)
        {
            ChooseColor(ColorPreferences.Default, color => ColorPreferences.Default = color);
        }

        private void mnuHighlightedItemColor_Click(object sender, EventArgs e)
        {
            ChooseColor(ColorPreferences.HighlightedItem, color => ColorPreferences.HighlightedItem = color);
        }

        private void mnuEvenRowColor_Click(object sender, EventArgs e)
        {
            ChooseColor(ColorPreferences.EvenRow, color => ColorPreferences.EvenRow = color);
        }

        #endregion

        private void mnuExit_Click(object sender, EventArgs e)
        {
            // Closing raises FormClosed, which disconnects the server.
            Close();
        }
    }
}
