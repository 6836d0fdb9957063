using UnityEngine;

/// <summary>
/// The title scene: how the player logged in.
/// </summary>
public class Title : MonoBehaviour
{
	public enum LoginType { GuestLogin, QQLogin, WeixinLogin }

	public static Title Get { get; private set; }

	public LoginType login;

	void Awake()
	{
		Get = this;
	}
}
