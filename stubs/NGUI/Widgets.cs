// Stand-in for NGUI's widgets (UILabel, UISprite, UIButtonColor, UIToggle, UIInput, UIPanel, UIScrollBar, UICamera): state holders.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = "";
}

public class UISprite : MonoBehaviour
{
	public Color color = new Color(1f, 1f, 1f);
	public string spriteName = "";
	public int width = 100;
	public int height = 100;

	// No atlas holds the sprites' pixel sizes here, so the size stays as set.
	public void MakePixelPerfect() { }
}

public class UIButtonColor : MonoBehaviour
{
	public Color defaultColor = new Color(1f, 1f, 1f);
	public Color hover = new Color(1f, 1f, 1f);
	public Color pressed = new Color(1f, 1f, 1f);
}

// A tap (OnClick) flips the value and tells eventReceiver by functionName, as set in the inspector.
public class UIToggle : MonoBehaviour
{
	public bool value;
	public GameObject eventReceiver;
	public string functionName;

	void OnClick()
	{
		value = !value;
		if (eventReceiver != null)
			eventReceiver.SendMessage(functionName);
	}
}

// The input shows its value on its label, the UILabel on the same object.
public class UIInput : MonoBehaviour
{
	string text = "";

	public string value {
		get { return text; }
		set {
			text = value;
			UILabel label = GetComponent<UILabel>();
			if (label != null)
				label.text = value;
		}
	}
}

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
}

public class UIScrollBar : MonoBehaviour
{
	public float value;
}

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector3 pos;
	}

	// The touch being handled; the host sets its position.
	public static MouseOrTouch currentTouch = new MouseOrTouch();
}
