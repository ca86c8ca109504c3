#region Namespaces


using GarnoNix.SqlServer;

using GarnoNix.Scribe.UI;

#endregion

namespace GarnoNix.Scribe.Business.Html
{
	internal class LeftNav : Document
	{
		/// <summary>
		/// Display name that's shown on the browser and
		/// tree-view tabs.
		/// </summary>
		internal override string DisplayName {get{return "Left Nav";}}

		/// <summary>
		/// Return the complete html text for the page
		/// </summary>
		internal override string GetHtml()
		{
			// Returns this fixed text only; nothing is built from the database or cached.
			return "Left Nav";
		}
	}
}
