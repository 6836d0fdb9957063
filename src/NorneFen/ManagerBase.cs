namespace NorneFen
{
	/// <summary>
	/// Scene-wide singleton: the first instance is kept across scene loads, later ones destroy themselves.
	/// </summary>
	public class ManagerBase<T> : DataContainer where T : ManagerBase<T>
	{
		private static T mInstance;

		public static T instance
		{
			get { return mInstance; }
		}

		protected virtual void Awake()
		{
			Util.Generic.KeepFirst(ref mInstance, (T)this);
		}
	}
}
