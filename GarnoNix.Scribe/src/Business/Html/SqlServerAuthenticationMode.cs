/*
 * Authentication choices: SQL Server login, Windows (NT) authentication, or no value.
 */
namespace GarnoNix.Scribe.Business.Html
{
	public enum SqlServerAuthenticationMode
	{
		EmptyValue = 0,
		SqlServer = 1,
		NTAuthentication = 2,
	}
}
