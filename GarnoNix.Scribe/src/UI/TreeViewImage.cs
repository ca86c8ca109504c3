/*
 * Names the tree-view images (server, check boxes, folder, database objects) with integer codes.
 */
namespace GarnoNix.Scribe.UI
{
	public enum TreeViewImage
	{
		Server = 0,
		CheckedBox = 1,
		UncheckedBox = 2,
		Folder = 3,
		Table = 4,
		View = 5,
		StoredProcedure = 6,
		Function = 7,
		Index = 8,
	}
}
