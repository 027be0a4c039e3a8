using UnityEngine;

/// <summary>
/// Base of the menu boards: lays out their buttons for the screen size and turns the mouse into
/// hover, press and click calls on them.
/// </summary>
public class Wars_SceneElements : MonoBehaviour {
	public Wars_LanguageData dialogue;
	public GUIText[] textUse;
	public Wars_MenuButtons[] clickButton;
	public GUITexture blackScreen;
	
	// Each button's inset as designed for a 1080 pixel high screen, kept because
	// InitializeInterface replaces the GUITexture's inset with the scaled one.
	Rect[] designInset;
	int screenWidth, screenHeight;
	
	public void InitializationElements(bool loadTexture)
	{
		if(designInset == null)
		{
			designInset = new Rect[clickButton.Length];
			for(int i = 0; i < clickButton.Length; i++)
			{
				if(clickButton[i] != null)
				{ designInset[i] = clickButton[i].GetComponent<GUITexture>().pixelInset; }
			}
		}
		for(int i = 0; i < clickButton.Length; i++)
		{
			if(clickButton[i] != null)
			{ clickButton[i].InitializeInterface(Screen.height / 1080f, designInset[i], this, dialogue.language, loadTexture); }
		}
		screenWidth = Screen.width;
		screenHeight = Screen.height;
	}
	
	/// <summary>
	/// A font size designed for 1080 pixels, for this screen.
	/// </summary>
	public int SetOnGUIResolution(int size)
	{
		return (int)(size * Screen.height / 1080f);
	}
	
	/// <summary>
	/// A designed GUITexture inset at t's viewport position, scaled as the buttons are, as an OnGUI
	/// rect (origin top left).
	/// </summary>
	public Rect SetOnGUIResolution(Transform t, Rect inset)
	{
		float scale = Screen.height / 1080f;
		Rect rect = new Rect(t.position.x * Screen.width + inset.x * scale, 0, inset.width * scale, inset.height * scale);
		rect.y = Screen.height - (t.position.y * Screen.height + inset.y * scale) - rect.height;
		return rect;
	}
	
	public void MousePositionCheck(int mouseID, Vector3 pos)
	{
		if(screenWidth != Screen.width || screenHeight != Screen.height)
		{
			InitializationElements(false);
			ScreenSizeChanged();
		}
		int over = ButtonUnder(pos);
		for(int i = 0; i < clickButton.Length; i++)
		{
			if(clickButton[i] == null || !clickButton[i].gameObject.activeInHierarchy)
			{ continue; }
			if(i == over)
			{ clickButton[i].MouseOverEvent(); }
			else
			{ clickButton[i].ClearMouseEvent(); }
		}
	}
	
	public void MouseDownCheck(int mouseID)
	{
		int over = ButtonUnder(Input.mousePosition);
		if(over >= 0)
		{
			clickButton[over].MouseClickEvent();
			clickButton[over].fingerId = mouseID;
		}
	}
	
	/// <summary>
	/// Releases the button this mouse pressed; released over it, that is a click.
	/// </summary>
	public void MouseUpAsButtonCheck(int mouseID)
	{
		int over = ButtonUnder(Input.mousePosition);
		for(int i = 0; i < clickButton.Length; i++)
		{
			if(clickButton[i] != null && clickButton[i].fingerId == mouseID)
			{
				clickButton[i].MouseUpEvent();
				// 3 is the element kind "clickButton".
				if(i == over)
				{ MouseButtonUpAsButton(mouseID, 3, i); }
				return;
			}
		}
	}
	
	/// <summary>
	/// Index of the button under pos; a button answers only while its object is active.
	/// </summary>
	int ButtonUnder(Vector3 pos)
	{
		for(int i = 0; i < clickButton.Length; i++)
		{
			if(clickButton[i] != null && clickButton[i].gameObject.activeInHierarchy && clickButton[i].CheckMouseOver(pos))
			{ return i; }
		}
		return -1;
	}
	
	protected virtual void ScreenSizeChanged()
	{
	}
	
	public virtual void MouseButtonUpAsButton(int mouseID, int type, int button)
	{
	}
}
