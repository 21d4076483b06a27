// Stand-in for NGUI: the rect and widget classes (labels, sprites, textures, panels) without drawing.
using System;
using UnityEngine;

/// <summary>
/// Each class here only holds values: setting a color, alpha, text or texture stores it and nothing
/// more.
/// </summary>
public abstract class UIRect : MonoBehaviour {
	[Serializable]
	public class AnchorPoint {
		public Transform target;
	}

	public AnchorPoint topAnchor = new AnchorPoint();
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();
}

public abstract class UIWidget : UIRect {
	public Color color = Color.white;
	public Vector2 localSize = new Vector2(100, 100);

	// A widget's alpha is its color's.
	public float alpha {
		get { return color.a; }
		set { color.a = value; }
	}
}

public class UILabel : UIWidget {
	public string text = string.Empty;
}

public class UISprite : UIWidget {
	public string spriteName;
}

public class UITexture : UIWidget {
	public Material material;
	[SerializeField] Texture mTexture;

	public Texture mainTexture {
		get { return mTexture; }
		set { mTexture = value; }
	}
}

public class UIPanel : UIRect {
	public Vector4 baseClipRegion;
}
