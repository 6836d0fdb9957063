// Stand-in for NGUI 3.x widgets (UIWidget, UILabel, UISprite, UITexture, UIPanel, UIRoot, UIAtlas, UIFont):
// they hold the values the game writes; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	[SerializeField] Color mColor = Color.white;
	[SerializeField] int mWidth = 100;
	[SerializeField] int mHeight = 100;
	[SerializeField] int mDepth;

	public Color color { get { return mColor; } set { mColor = value; } }
	public float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public int width { get { return mWidth; } set { mWidth = value; } }
	public int height { get { return mHeight; } set { mHeight = value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }

	public void SetDimensions(int w, int h) { mWidth = w; mHeight = h; }
	/// <summary>
	/// MakePixelPerfect, ParentHasChanged and MarkAsChanged do nothing in this stub, while in NGUI
	/// they snap the widget's transform to whole pixels, find its panel again and mark it for a
	/// redraw.
	/// </summary>
	public virtual void MakePixelPerfect() { }
	public void ParentHasChanged() { }
	public void MarkAsChanged() { }
}

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	[SerializeField] UIFont mFont;
	public UIFont bitmapFont { get { return mFont; } set { mFont = value; } }
	public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UISprite : UIWidget
{
	[SerializeField] string mSpriteName;
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
}

public class UITexture : UIWidget
{
	[SerializeField] Texture mTexture;
	[SerializeField] Material mMaterial;
	public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
	public Material material { get { return mMaterial; } set { mMaterial = value; } }

	public override void MakePixelPerfect()
	{
		if (mTexture != null) SetDimensions(mTexture.width, mTexture.height);
	}
}

public class UIPanel : MonoBehaviour
{
	[SerializeField] Vector4 mClipRange;
	[SerializeField] Vector2 mClipOffset;
	public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }
	public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }
	public int startingRenderQueue = 3000;
}

public class UIRoot : MonoBehaviour { }
public class UIAtlas : MonoBehaviour { }
public class UIFont : MonoBehaviour { }
