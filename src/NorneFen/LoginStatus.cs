namespace NorneFen
{
	/// <summary>
	/// The steps of LoginManager; the names are also the keys of their texts.
	/// </summary>
	public enum LoginStatus
	{
		None,
		InitializingSNS,
		InitializedSNS,
		LogginInSNS,
		DownloadingSNS,
		LoggedInSNS,
		SNSFailed,
		ConnectingServer,
		ConnectingServerFailed,
		DownloadingServer,
		DownloadingServerFailed,
		Done,
		Failed,
		ClearedLogin,
	}
}
