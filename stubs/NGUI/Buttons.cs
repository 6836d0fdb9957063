// Stand-in for NGUI 3.x input components (UIButtonColor, UIButton, UIToggle, UIInput (its value shown in its label), UIProgressBar,
// UIEventListener): they react to the OnPress/OnClick messages that UICamera (EngineHost.Press/Click) sends.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public GameObject tweenTarget;
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.grey;
	public float duration = 0.2f;
	protected Color mColor = Color.white;
	protected bool mStarted;

	public Color defaultColor { get { Init(); return mColor; } }
	public virtual bool isEnabled { get { return enabled; } set { enabled = value; } }

	void Start() { Init(); }

	protected void Init()
	{
		if (mStarted) return;
		mStarted = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		UIWidget widget = tweenTarget.GetComponent<UIWidget>();
		if (widget != null) mColor = widget.color;
	}

	protected virtual void OnEnable() { if (mStarted) OnHover(false); }

	void OnDisable()
	{
		if (!mStarted || tweenTarget == null) return;
		TweenColor tc = tweenTarget.GetComponent<TweenColor>();
		if (tc != null) { tc.value = mColor; tc.enabled = false; }
	}

	protected virtual void OnHover(bool isOver)
	{
		if (enabled) { Init(); TweenColor.Begin(tweenTarget, duration, isOver ? hover : mColor); }
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (enabled) { Init(); TweenColor.Begin(tweenTarget, duration, isPressed ? pressed : mColor); }
	}
}

public class UIButton : UIButtonColor
{
	public static UIButton current;
	public List<EventDelegate> onClick = new List<EventDelegate>();
	[SerializeField] string mNormalSprite;

	public override bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider col = GetComponent<Collider>();
			return col == null || col.enabled;
		}
		set
		{
			if (isEnabled == value) return;
			Collider col = GetComponent<Collider>();
			if (col != null) col.enabled = value; else enabled = value;
			Init();
			TweenColor.Begin(tweenTarget, 0.15f, value ? mColor : disabledColor);
		}
	}

	public string normalSprite
	{
		get { return mNormalSprite; }
		set
		{
			mNormalSprite = value;
			UISprite sprite = (tweenTarget != null ? tweenTarget : gameObject).GetComponent<UISprite>();
			if (sprite != null) sprite.spriteName = value;
		}
	}

	protected override void OnHover(bool isOver) { if (isEnabled) base.OnHover(isOver); }
	protected override void OnPress(bool isPressed) { if (isEnabled) base.OnPress(isPressed); }

	protected virtual void OnClick()
	{
		if (isEnabled) EventDelegate.Execute(ref current, this, onClick);
	}
}

public class UIToggle : MonoBehaviour
{
	static readonly List<UIToggle> list = new List<UIToggle>();
	public static UIToggle current;
	public int group;
	public bool startsActive;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool mIsActive = true;
	bool mStarted;

	/// <summary>
	/// Unlike NGUI's UIToggle, there is no optionCanBeNone, so an active toggle in a group can
	/// never be turned off here. There is also no activeSprite to show or hide: toggling only
	/// changes the value and runs onChange.
	/// </summary>
	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) startsActive = value;
			else if (group == 0 || value) Set(value);
		}
	}

	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }

	void Start()
	{
		if (mStarted) return;
		mIsActive = !startsActive;
		mStarted = true;
		Set(startsActive);
	}

	void OnClick() { if (enabled) value = !value; }

	void Set(bool state)
	{
		if (mIsActive == state) return;
		if (group != 0 && state)
		{
			foreach (UIToggle t in list.ToArray())
			{
				if (t != null && t != this && t.group == group) t.Set(false);
			}
		}
		mIsActive = state;
		EventDelegate.Execute(ref current, this, onChange);
	}
}

/// <summary>
/// Unlike NGUI's UIInput, there is no typing, submit, validation or default text, so an empty value
/// leaves the label empty.
/// </summary>
public class UIInput : MonoBehaviour
{
	static UIInput current;
	public UILabel label;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] string mValue = "";

	public string value
	{
		get { return mValue; }
		set
		{
			if (value == null) value = "";
			if (mValue == value) return;
			mValue = value;
			if (label != null) label.text = mValue;
			EventDelegate.Execute(ref current, this, onChange);
		}
	}
}

/// <summary>
/// This stub only keeps the clamped value, whereas NGUI's UIProgressBar also moves its foreground
/// widget and runs onChange.
/// </summary>
public class UIProgressBar : MonoBehaviour
{
	[SerializeField] float mValue = 1f;
	public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	[System.NonSerialized] public VoidDelegate onClick;
	[System.NonSerialized] public BoolDelegate onPress;

	void OnClick() { if (onClick != null) onClick(gameObject); }
	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}
