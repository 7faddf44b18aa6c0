// Replacement for the dfGUI kit: controls that keep their visibility, input state, size and
// opacity, a label, a sprite and a tween. Nothing is drawn.
using UnityEngine;

// The kit's namespace and the engine's standard assets namespace, for the scripts' using lines.
namespace DaikonForge {
	class NamespaceMarker {
	}
}

namespace UnityStandardAssets._2D {
	class NamespaceMarker {
	}
}

public class dfControl : MonoBehaviour {
	public bool IsVisible = true;
	public bool IsEnabled = true;
	public Vector2 Size;
	public float Opacity = 1;
	public int ZOrder;
	static int topZOrder;

	public void Show() { IsVisible = true; }
	public void Hide() { IsVisible = false; }
	public void Enable() { IsEnabled = true; }
	public void Disable() { IsEnabled = false; }

	public void BringToFront() {
		ZOrder = ++topZOrder;
	}
}

public class dfPanel : dfControl {
}

public class dfLabel : dfControl {
	public string Text = "";

	/// <summary>
	/// 10 by 20 a character.
	/// </summary>
	public Vector2 CalculateMinimumSize() {
		return new Vector2(Text.Length * 10, 20);
	}
}

public class dfSprite : dfControl {
	public string SpriteName;
}

/// <summary>
/// Plays for its length in seconds.
/// </summary>
public class dfTweenPlayableBase : MonoBehaviour {
	public float length = 1;
	float left;

	public bool IsPlaying {
		get { return left > 0; }
	}

	public void Play() {
		left = length;
	}

	void Update() {
		left -= Time.deltaTime;
	}
}
