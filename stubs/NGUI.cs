// Stand-in for the NGUI widgets and iTween: plain data that the game sets and the example shows.
using System.Collections;
using UnityEngine;

public class UIAtlas : Component { }

public class UISprite : Behaviour
{
	public UIAtlas atlas;
	public string spriteName = "";
	public Color color = new Color(1, 1, 1, 1);
	public int depth;
	public float fillAmount = 1;
}

public class UILabel : Behaviour { public string text = ""; }

public class UITexture : Behaviour { public Texture mainTexture; }

public class UICamera
{
	public class MouseOrTouch { public Vector2 pos; }

	public static Camera currentCamera;
	public static MouseOrTouch currentTouch = new MouseOrTouch();
}

// iTween's MoveTo puts the object at the table's "position" at once.
public class iTween
{
	public static void MoveTo(GameObject target, Hashtable args) { target.transform.position = (Vector3)args["position"]; }
}
