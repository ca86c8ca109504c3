/*
 * Keeps a list of pages that tie each tree node to an HTML document and a lowercased URL, and lets
 * a form find any one of the three from another. A connection dialog supplies SQL connection
 * settings, starting from the current server's settings when a server is set. Pages can be dropped
 * or invalidated either all at once or only for those whose root database matches a given one. The
 * WebBrowser subclass adds only a component container, which it disposes along with itself.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

#region Business Logic


namespace GarnoNix.Scribe
{
  using Business;
  using Business.Html;

  using SqlServer;

  class MainFormBusiness : Form
  {
    protected Server _server = null;
    protected System.Data.SqlClient.SqlConnectionStringBuilder GetSqlConnectionStringBuilder()
    {
      // With a server set, the dialog starts from its connection settings; with none it gets null.
      ConnectionForm cf = _server == null ? new ConnectionForm(null) : new ConnectionForm(_server.ConnectionStringBuilder);
      if (cf.ShowDialog() == DialogResult.OK) {
        return cf.ConnectionStringBuilder;
      }
      // Null here means the dialog closed with anything other than OK.
      return null;
    }

    protected Page _activePage { get; set; }

    protected List<Page> _pages = new List<Page>();

    protected void SetActivePage(string url)
    {
      // The first match wins, and if no page has this URL the active page stays as it was.
      foreach (Page page in _pages) {
        if (page.URL == url) {
          _activePage = page;
          return;
        }
      }
    }

    protected void SetActivePage(TreeNode node)
    {
      foreach (Page page in _pages) {
        if (page.treeNode == node) {
          _activePage = page;
          return;
        }
      }
    }

    protected void AddPage(TreeNode node, Business.Html.Document document)
    {
      _pages.Add(new Page { htmlDocument = document, treeNode = node, URL = ("http://" + document.URL).ToLower() });
    }

    protected void ClearPages(Database database)
    {
      if (database == null) {
        _pages.Clear();
      }
      else {
        // Keeps the database's own Database-type page and removes only the other pages under it.
        _pages.RemoveAll((page) => page.htmlDocument.RootDatabase == database && page.htmlDocument.DocumentType != DocumentType.Database);
      }
    }

    protected void InvalidatePages(Database database)
    {
      // Null means every page, not none.
      if (database == null) {
        foreach (Page page in _pages) {
          page.htmlDocument.Invalidate();
        }
      }
      else {
        foreach (Page page in _pages) {
          if (page.htmlDocument.RootDatabase == database) {
            page.htmlDocument.Invalidate();
          }
        }
      }
    }

    protected Business.Html.Document GetHtmlDocument(TreeNode node)
    {
      foreach (Page page in _pages) {
        if (page.treeNode == node) {
          return page.htmlDocument;
        }
      }
      return null;
    }

    /// <summary>
    /// String == is ordinal and case-sensitive, so a URL with capitals never matches a stored
    /// lowercased one.
    /// </summary>
    protected Business.Html.Document GetHtmlDocument(string url)
    {
      foreach (Page page in _pages) {
        if (page.URL == url) {
          return page.htmlDocument;
        }
      }
      return null;
    }

    protected TreeNode GetTreeNode(Business.Html.Document document)
    {
      foreach (Page page in _pages) {
        if (page.htmlDocument == document) {
          return page.treeNode;
        }
      }
      return null;
    }

    protected TreeNode GetTreeNode(string url)
    {
      foreach (Page page in _pages) {
        if (page.URL == url) {
          return page.treeNode;
        }
      }
      return null;
    }

    /// <summary>
    /// Yields pages one at a time, so callers cannot change the list itself, and altering _pages
    /// during the loop makes the enumerator throw.
    /// </summary>
    protected IEnumerable<Page> Pages
    {
      get
      {
        foreach (Page page in _pages) {
          yield return page;
        }
      }
    }
  }
}
#endregion  // Business Logic

#region Web Browser

namespace GarnoNix.Scribe.UI
{
  public class HtmlWebBrowser : WebBrowser
  {
    private System.ComponentModel.IContainer components;

    #region Constructors

    public HtmlWebBrowser() : base()
    {
      InitializeComponent();
    }
    #endregion

    protected override void Dispose(bool disposing)
    {
      // The container is released only on an explicit Dispose, not during finalization.
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
    }

    #endregion
  }
}
#endregion  // Web Browser
