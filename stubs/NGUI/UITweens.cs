// Stand-in for NGUI: real time, the tweens (TweenColor) and the spring that moves scroll panels.
using UnityEngine;

public static class RealTime {
	// Unscaled, so fades run while timeScale is 0.
	public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}

public abstract class UITweener : MonoBehaviour {
	public float duration = 1f;
	public bool ignoreTimeScale = true;
	public float factor;
	public bool forward = true;

	public void Play(bool forward) {
		this.forward = forward;
		enabled = true;
	}

	public void ResetToBeginning() {
		factor = forward ? 0f : 1f;
		OnUpdate(factor);
	}

	// Protected so the engine finds it on the subclasses.
	protected void Update() {
		float dt = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
		float step = duration > 0f ? dt / duration : 1f;
		factor = Mathf.Clamp01(factor + (forward ? step : -step));
		OnUpdate(factor);
		if (forward ? factor >= 1f : factor <= 0f) enabled = false;
	}

	protected abstract void OnUpdate(float factor);
}

public class TweenColor : UITweener {
	public Color from = Color.white;
	public Color to = Color.white;

	protected override void OnUpdate(float factor) {
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.color = Color.Lerp(from, to, factor);
	}
}

public class SpringPanel : MonoBehaviour {
	public Vector3 target;
	public float strength = 10f;

	void Update() {
		Vector3 pos = Vector3.Lerp(transform.localPosition, target, 1f - Mathf.Exp(-strength * RealTime.deltaTime));
		if ((pos - target).sqrMagnitude < 0.01f) {
			pos = target;
			enabled = false;
		}
		transform.localPosition = pos;
	}
}
