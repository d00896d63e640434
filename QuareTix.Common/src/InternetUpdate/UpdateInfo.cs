/*
 * Carries the results of an update check: availability flags, download links and a message.
 */
namespace QuareTix.Common.InternetUpdate
{
	public struct UpdateInfo
	{
		public bool Success;
		public bool NewReleaseAvailable;
		public bool NewDatabaseAvailable;
		public bool NewVersionAvailable;
		public string InfoUrl;
		public string ReleaseDownloadUrl;
		public string DatabaseDownloadUrl;
		public string Message;
	}
}
