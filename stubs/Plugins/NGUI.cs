// Stand-in for the NGUI widgets that the scripts use. They hold what the scripts give them and draw
// nothing; the host sends the button clicks.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public float alpha { get { return color.a; } set { color.a = value; } }
}

public class UILabel : UIWidget
{
	public string text = "";
	public NGUIText.Alignment alignment = NGUIText.Alignment.Left;
	public Color gradientTop = Color.white;
	public Color gradientBottom = Color.white;
}

public class UI2DSprite : UIWidget
{
	float _fillAmount = 1f;
	public float fillAmount { get { return _fillAmount; } set { _fillAmount = System.Math.Clamp(value, 0f, 1f); } }
}

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
}

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }

	public Color defaultColor = Color.white;
	public State state { get; private set; }
	public void SetState(State state, bool instant) { this.state = state; }
}

public class UIButton : UIButtonColor
{
	public bool isEnabled = true;
}

public static class NGUIText
{
	public enum Alignment { Automatic, Left, Center, Right, Justified }
}
