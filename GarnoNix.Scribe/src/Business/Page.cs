/*
 * Groups one generated page's tree node, HTML document and URL, all set after construction.
 */
using System;
using System.Windows.Forms ;
using GarnoNix.SqlServer;
using GarnoNix.Scribe.Business.Html ;

namespace GarnoNix.Scribe.Business
{
    internal sealed class Page
    {
        internal Page()
        {

        }

        internal GarnoNix.Scribe.Business.Html.DocumentType Type
        {
            get
            {
                // Reads through htmlDocument, so that property must be set first or this throws
                // NullReferenceException.
                return this.htmlDocument.DocumentType;
            }
        }

        internal TreeNode treeNode
        {
            get;
            set;
        }

        internal Business.Html.Document htmlDocument
        {
            get;
            set;
        }

        internal string URL
        {
            get;
            set;
        }




    }
}
