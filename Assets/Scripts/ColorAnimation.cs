using UnityEngine;

/// <summary>
/// Fades the sprite of its object toward targetColor over duration seconds; pingPong fades it back
/// again, looping repeats until maxLoops loops are done (0: no limit).
/// </summary>
public class ColorAnimation : MonoBehaviour {
	public Color targetColor = new Color(1, 1, 1, 1);
	public float duration = 1.0f;
	public bool pingPong = false;
	public bool looping = false;
	public int maxLoops = 0;
	
	private UISprite sprite;
	private Color startColor;
	private float elapsed = 0;
	private int loops = 0;
	
	public static ColorAnimation Create(string objectName) {
		GameObject target = GameObject.Find(objectName);
		if (target == null)
			return null;
		return target.AddComponent<ColorAnimation>();
	}
	
	/// <summary>
	/// Removes the object's animation and gives its sprite back the colour it had.
	/// </summary>
	public static void Remove(string objectName) {
		GameObject target = GameObject.Find(objectName);
		if (target == null)
			return;
		ColorAnimation animation = target.GetComponent<ColorAnimation>();
		if (animation != null) {
			if (animation.sprite != null)
				animation.sprite.color = animation.startColor;
			Destroy(animation);
		}
	}
	
	public void Animate() {
		sprite = GetComponent<UISprite>();
		startColor = sprite.color;
		elapsed = 0;
		loops = 0;
	}
	
	private void Update() {
		if (sprite == null)
			return;
		
		elapsed += Time.deltaTime;
		float loopLength = pingPong ? 2 * duration : duration;
		if (elapsed >= loopLength) {
			loops++;
			if (!looping || (maxLoops > 0 && loops >= maxLoops)) {
				sprite.color = pingPong ? startColor : targetColor;
				sprite = null;
				return;
			}
			elapsed -= loopLength;
		}
		
		float phase = elapsed / duration;
		sprite.color = Color.Lerp(startColor, targetColor, phase <= 1 ? phase : 2 - phase);
	}
}
