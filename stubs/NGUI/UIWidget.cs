// Stand-in for NGUI's widgets (NGUI, a Unity UI plug-in): UIWidget with colour, alpha, depth and
// size, UISprite (MakePixelPerfect takes the atlas sprite's size), UILabel, UITexture, UIAtlas and
// UISpriteData. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int depth;
	public bool autoResizeBoxCollider;
	[SerializeField] int mWidth = 100;
	[SerializeField] int mHeight = 100;

	public float alpha { get { return color.a; } set { color.a = value; } }
	public int width { get { return mWidth; } set { mWidth = value; ResizeCollider(); } }
	public int height { get { return mHeight; } set { mHeight = value; ResizeCollider(); } }

	void ResizeCollider()
	{
		BoxCollider2D box = GetComponent<BoxCollider2D>();
		if (autoResizeBoxCollider && box != null) box.size = new Vector2(mWidth, mHeight);
	}

	public virtual void MakePixelPerfect() { }
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;

	public override void MakePixelPerfect()
	{
		if (atlas == null) return;
		UISpriteData sprite = atlas.spriteList.Find(s => s.name == spriteName);
		if (sprite == null) return;
		width = sprite.width;
		height = sprite.height;
	}
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();
	public Material spriteMaterial;
}

[Serializable]
public class UISpriteData
{
	public string name;
	public int width, height;
}
