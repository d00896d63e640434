/*
 * Carries the program and database details sent to an update server.
 */
namespace QuareTix.Common.InternetUpdate
{
	public struct UpdateQuery
	{
		public string ServerURL;
		public string ProgramName;
		public string ProgramVersion;
		public string DatabaseSchemaVersion;
		public int DatabaseLastUpdate;
		public string Language;
	}
}
