// Stand-in only (not Unity/NGUI API): the host's touch on a GameObject, done as NGUI's UICamera does it.
namespace UnityEngine
{
	public static partial class EngineHost
	{
		public static void Press(GameObject go) { Touch(go, true, false); }
		public static void Release(GameObject go) { Touch(go, false, false); }
		public static void Click(GameObject go) { Touch(go, true, true); }

		static void Touch(GameObject go, bool press, bool click)
		{
			if (!UICamera.CanHit(go))
			{
				Debug.LogWarning("EngineHost: no touch reaches " + (go == null ? "null" : NGUITools.GetHierarchy(go)));
				return;
			}
			RaycastHit hit = UICamera.lastHit;
			hit.point = go.transform.position;
			UICamera.lastHit = hit;
			if (press)
			{
				touchesPending = 1;
				touchPending = go;
				go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			}
			if ((!press || click) && go.activeInHierarchy) go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			if (click && go.activeInHierarchy) go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
	}
}
