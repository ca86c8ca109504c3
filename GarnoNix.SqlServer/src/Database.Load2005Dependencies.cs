/*
 * Queries sys.sql_dependencies through Server's data reader, steps past every returned row, then
 * closes the reader.
 */
using System.Data.SqlClient;

namespace GarnoNix.SqlServer
{
	public sealed partial class Database
	{
		private void Load2005_Dependencies()
		{
			string dependency_query = "select * from sys.sql_dependencies";
			SqlDataReader dependency_query_results = Server.GetDataReader(dependency_query);
			// Read advances one row per call and returns false after the last, so an empty result
			// ends the loop at once.
			while(dependency_query_results.Read())
			{
			}
			dependency_query_results.Close();
		}
	}
}
