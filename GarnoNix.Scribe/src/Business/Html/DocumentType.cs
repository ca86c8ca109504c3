/*
 * Identifies which kind of generated documentation page a Document represents, with one explicit
 * code per page kind, covering pages for single objects and list pages such as Tables or Columns.
 */
namespace GarnoNix.Scribe.Business.Html
{
	internal enum DocumentType
	{
		Undefined = 0,
		Server = 1,
		Database = 2,
		Tables = 3,
		Table = 4,
		Views = 5,
		View = 6,
		StoredProcedures = 7,
		StoredProcedure = 8,
		Functions = 9,
		Function = 10,
		Columns = 11,
		Parameters = 12,
		Schema = 13,
		Schemas = 14,
		Index = 15,
		Indexes = 16,
		Trigger = 17,
		Triggers = 18,
		DataTypes = 19,
		DefaultValues = 20,
		Keys = 21,
		Diagrams = 22,
		Documents = 23,
		Images = 24,
		Storage = 25,
		Users = 26,
		Roles = 27,
		XmlSchemas = 28,
		Rules = 29,
		FulltextCatalogs = 30,
		Synonyms = 31,
		Partitions = 32,
		Assemblies = 33,
	}
}
