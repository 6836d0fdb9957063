/*
 * A dialog that shows Facebook login state. The service is fetched once in Start. Login, Logout
 * and the login callback all end in RefreshState, which switches between the two state objects
 * and, when logged in, fills in the name and picture.
 */
using UnityEngine;
using NorneFen;
using NorneFen.UI;
using Teldafen;
using Teldafen.Services;

public class UISocialDialog : UIDialogBase
{
	private FacebookService _facebookService;
	
	[Header("Social")]
	public GameObject loggedOutState;
	public GameObject loggedInState;
	public UILabel labelName;
	public UITexture texturePicture;
	
	protected override void Start()
	{
		base.Start();

		_facebookService = TeldafenServiceStack.instance.GetService<FacebookService>();

		RefreshState();
	}

	public void Login()
	{
		// The view is refreshed whatever the result, so a failed login still redraws the
		// logged-out state.
		_facebookService.Login((service, user, success) =>
		{
			RefreshState();
		});
	}

	public void Logout()
	{
		_facebookService.Logout();
		RefreshState();
	}

	private void RefreshState()
	{
		loggedOutState.SetActive(!_facebookService.isLoggedIn);
		loggedInState.SetActive(_facebookService.isLoggedIn);

		if (_facebookService.isLoggedIn)
		{
			var user = _facebookService.localUser;
			labelName.text = user.name;
			texturePicture.mainTexture = user.icon;
		}
	}
}
