/*
 * Holds the app's name on a manager kept with the others.
 */
namespace NorneFen
{
	public class AppManager : ManagerBase<AppManager>
	{
		public string appName;
	}
}
