namespace GarnoNix.Scribe
{
    partial class MainForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mnuMain = new System.Windows.Forms.MenuStrip();
            this.mnuFile = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuConnect = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuGenerate = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuExit = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuOptions = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuPageKinds = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSchemasPage = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuTablesPage = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuViewsPage = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuStoredProceduresPage = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFunctionsPage = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuIndexesPage = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuTriggersPage = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuColumnsPage = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuParametersPage = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuDefaultValuesPage = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuDataTypesPage = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuColors = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuDefaultColor = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuHighlightedItemColor = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuEvenRowColor = new System.Windows.Forms.ToolStripMenuItem();
            this.splPages = new System.Windows.Forms.SplitContainer();
            this.tvwPages = new System.Windows.Forms.TreeView();
            this.imgTree = new System.Windows.Forms.ImageList(this.components);
            this.webPage = new GarnoNix.Scribe.UI.HtmlWebBrowser();
            this.mnuMain.SuspendLayout();
            this.splPages.Panel1.SuspendLayout();
            this.splPages.Panel2.SuspendLayout();
            this.splPages.SuspendLayout();
            this.SuspendLayout();
            // 
            // mnuMain
            // 
            this.mnuMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.mnuFile, this.mnuOptions });
            this.mnuMain.Location = new System.Drawing.Point(0, 0);
            this.mnuMain.Name = "mnuMain";
            this.mnuMain.Size = new System.Drawing.Size(900, 24);
            this.mnuMain.TabIndex = 0;
            // 
            // mnuFile
            // 
            this.mnuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { this.mnuConnect, this.mnuGenerate, this.mnuExit });
            this.mnuFile.Name = "mnuFile";
            this.mnuFile.Text = "&File";
            // 
            // mnuConnect
            // 
            this.mnuConnect.Name = "mnuConnect";
            this.mnuConnect.Text = "&Connect...";
            this.mnuConnect.Click += new System.EventHandler(this.mnuConnect_Click);
            // 
            // mnuGenerate
            // 
            this.mnuGenerate.Name = "mnuGenerate";
            this.mnuGenerate.Text = "&Generate Documentation...";
            this.mnuGenerate.Click += new System.EventHandler(this.mnuGenerate_Click);
            // 
            // mnuExit
            // 
            this.mnuExit.Name = "mnuExit";
            this.mnuExit.Text = "E&xit";
            this.mnuExit.Click += new System.EventHandler(this.mnuExit_Click);
            // 
            // mnuOptions
            // 
            this.mnuOptions.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { this.mnuPageKinds, this.mnuColors });
            this.mnuOptions.Name = "mnuOptions";
            this.mnuOptions.Text = "&Options";
            // 
            // mnuPageKinds
            // 
            this.mnuPageKinds.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { this.mnuSchemasPage, this.mnuTablesPage, this.mnuViewsPage, this.mnuStoredProceduresPage, this.mnuFunctionsPage, this.mnuIndexesPage, this.mnuTriggersPage, this.mnuColumnsPage, this.mnuParametersPage, this.mnuDefaultValuesPage, this.mnuDataTypesPage });
            this.mnuPageKinds.Name = "mnuPageKinds";
            this.mnuPageKinds.Text = "&Page Kinds";
            // 
            // mnuSchemasPage
            // 
            this.mnuSchemasPage.Name = "mnuSchemasPage";
            this.mnuSchemasPage.Text = "Schemas";
            // 
            // mnuTablesPage
            // 
            this.mnuTablesPage.Name = "mnuTablesPage";
            this.mnuTablesPage.Text = "Tables";
            // 
            // mnuViewsPage
            // 
            this.mnuViewsPage.Name = "mnuViewsPage";
            this.mnuViewsPage.Text = "Views";
            // 
            // mnuStoredProceduresPage
            // 
            this.mnuStoredProceduresPage.Name = "mnuStoredProceduresPage";
            this.mnuStoredProceduresPage.Text = "Stored Procedures";
            // 
            // mnuFunctionsPage
            // 
            this.mnuFunctionsPage.Name = "mnuFunctionsPage";
            this.mnuFunctionsPage.Text = "Functions";
            // 
            // mnuIndexesPage
            // 
            this.mnuIndexesPage.Name = "mnuIndexesPage";
            this.mnuIndexesPage.Text = "Indexes";
            // 
            // mnuTriggersPage
            // 
            this.mnuTriggersPage.Name = "mnuTriggersPage";
            this.mnuTriggersPage.Text = "Triggers";
            // 
            // mnuColumnsPage
            // 
            this.mnuColumnsPage.Name = "mnuColumnsPage";
            this.mnuColumnsPage.Text = "Columns";
            // 
            // mnuParametersPage
            // 
            this.mnuParametersPage.Name = "mnuParametersPage";
            this.mnuParametersPage.Text = "Parameters";
            // 
            // mnuDefaultValuesPage
            // 
            this.mnuDefaultValuesPage.Name = "mnuDefaultValuesPage";
            this.mnuDefaultValuesPage.Text = "Default Values";
            // 
            // mnuDataTypesPage
            // 
            this.mnuDataTypesPage.Name = "mnuDataTypesPage";
            this.mnuDataTypesPage.Text = "Data Types";
            // 
            // mnuColors
            // 
            this.mnuColors.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { this.mnuDefaultColor, this.mnuHighlightedItemColor, this.mnuEvenRowColor });
            this.mnuColors.Name = "mnuColors";
            this.mnuColors.Text = "&Colours";
            // 
            // mnuDefaultColor
            // 
            this.mnuDefaultColor.Name = "mnuDefaultColor";
            this.mnuDefaultColor.Text = "&Default...";
            this.mnuDefaultColor.Click += new System.EventHandler(this.mnuDefaultColor_Click);
            // 
            // mnuHighlightedItemColor
            // 
            this.mnuHighlightedItemColor.Name = "mnuHighlightedItemColor";
            this.mnuHighlightedItemColor.Text = "&Highlighted Item...";
            this.mnuHighlightedItemColor.Click += new System.EventHandler(this.mnuHighlightedItemColor_Click);
            // 
            // mnuEvenRowColor
            // 
            this.mnuEvenRowColor.Name = "mnuEvenRowColor";
            this.mnuEvenRowColor.Text = "&Even Row...";
            this.mnuEvenRowColor.Click += new System.EventHandler(this.mnuEvenRowColor_Click);
            // 
            // splPages
            // 
            this.splPages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splPages.Location = new System.Drawing.Point(0, 24);
            this.splPages.Name = "splPages";
            this.splPages.Panel1.Controls.Add(this.tvwPages);
            this.splPages.Panel2.Controls.Add(this.webPage);
            this.splPages.Size = new System.Drawing.Size(900, 576);
            this.splPages.SplitterDistance = 280;
            this.splPages.TabIndex = 1;
            // 
            // tvwPages
            // 
            this.tvwPages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvwPages.HideSelection = false;
            this.tvwPages.ImageList = this.imgTree;
            this.tvwPages.Name = "tvwPages";
            this.tvwPages.TabIndex = 0;
            this.tvwPages.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvwPages_AfterSelect);
            this.tvwPages.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tvwPages_NodeMouseClick);
            // 
            // imgTree
            // 
            this.imgTree.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imgTree.ImageSize = new System.Drawing.Size(16, 16);
            // 
            // webPage
            // 
            this.webPage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webPage.Name = "webPage";
            this.webPage.TabIndex = 0;
            this.webPage.Navigating += new System.Windows.Forms.WebBrowserNavigatingEventHandler(this.webPage_Navigating);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(900, 600);
            this.Controls.Add(this.splPages);
            this.Controls.Add(this.mnuMain);
            this.MainMenuStrip = this.mnuMain;
            this.Name = "MainForm";
            this.Text = "GarnoNix Scribe";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainForm_FormClosed);
            this.mnuMain.ResumeLayout(false);
            this.mnuMain.PerformLayout();
            this.splPages.Panel1.ResumeLayout(false);
            this.splPages.Panel2.ResumeLayout(false);
            this.splPages.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.MenuStrip mnuMain;
        private System.Windows.Forms.ToolStripMenuItem mnuFile;
        private System.Windows.Forms.ToolStripMenuItem mnuConnect;
        private System.Windows.Forms.ToolStripMenuItem mnuGenerate;
        private System.Windows.Forms.ToolStripMenuItem mnuExit;
        private System.Windows.Forms.ToolStripMenuItem mnuOptions;
        private System.Windows.Forms.ToolStripMenuItem mnuPageKinds;
        private System.Windows.Forms.ToolStripMenuItem mnuSchemasPage;
        private System.Windows.Forms.ToolStripMenuItem mnuTablesPage;
        private System.Windows.Forms.ToolStripMenuItem mnuViewsPage;
        private System.Windows.Forms.ToolStripMenuItem mnuStoredProceduresPage;
        private System.Windows.Forms.ToolStripMenuItem mnuFunctionsPage;
        private System.Windows.Forms.ToolStripMenuItem mnuIndexesPage;
        private System.Windows.Forms.ToolStripMenuItem mnuTriggersPage;
        private System.Windows.Forms.ToolStripMenuItem mnuColumnsPage;
        private System.Windows.Forms.ToolStripMenuItem mnuParametersPage;
        private System.Windows.Forms.ToolStripMenuItem mnuDefaultValuesPage;
        private System.Windows.Forms.ToolStripMenuItem mnuDataTypesPage;
        private System.Windows.Forms.ToolStripMenuItem mnuColors;
        private System.Windows.Forms.ToolStripMenuItem mnuDefaultColor;
        private System.Windows.Forms.ToolStripMenuItem mnuHighlightedItemColor;
        private System.Windows.Forms.ToolStripMenuItem mnuEvenRowColor;
        private System.Windows.Forms.SplitContainer splPages;
        private System.Windows.Forms.TreeView tvwPages;
        private System.Windows.Forms.ImageList imgTree;
        private GarnoNix.Scribe.UI.HtmlWebBrowser webPage;
    }
}
