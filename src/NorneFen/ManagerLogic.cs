using NorneFen.Logic;

namespace NorneFen
{
	/// <summary>
	/// Singleton status machine: the first instance is kept across scene loads, later ones destroy themselves.
	/// </summary>
	public class ManagerLogic<T, S> : LogicStatusBase<S> where T : ManagerLogic<T, S> where S : struct, System.Enum
	{
		private static T mInstance;

		public static T instance
		{
			get { return mInstance; }
		}

		protected override void Awake()
		{
			base.Awake();
			Util.Generic.KeepFirst(ref mInstance, (T)this);
		}
	}
}
