/// <summary>
/// Called with the finished request of a statistics packet.
/// </summary>
public delegate void WWWCallBack(UnityEngine.WWW www);
