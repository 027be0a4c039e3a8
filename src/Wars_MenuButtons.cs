/*
 * Drives a GUITexture menu button: it loads its textures from Resources by a built path, sizes its
 * pixel inset, and swaps between normal, pressed and hover textures when other code reports
 * pointer events. InitializeInterface runs first. It fills detectPos, which CheckMouseOver uses
 * for fixed rectangular buttons, and it marks the button loaded. LoadTexture compares lastPath
 * with the newly built path to decide whether to reload textures and release the old ones.
 * UnloadTexture releases all three textures.
 */
using UnityEngine;

public class Wars_MenuButtons : MonoBehaviour {
	public string path;
	public bool named;
	public bool language = true;
	public bool clickTexture = true;
	public bool autoLoad = true;
	public bool sceneHeight;
	public bool sceneeWidth;
	public bool overTexture;
	public bool circle;
	public bool movable;
	public bool disabled;
	public bool fixedexture ;
	public Vector2[] detectPos;
	string lastPath;
	public Texture normal;
	public Texture mclick;
	public Texture mover;
	[HideInInspector]public int fingerId;
	[HideInInspector]public bool loaded;
	/// <summary>
	/// Scales size by scaleRatios unless a full-screen flag is set. For example, (10,20,100,50)
	/// with ratio 2 becomes (20,40,200,100). With sceneHeight and a 720-pixel screen, height
	/// becomes 720 and y becomes -360, which centres the inset vertically.
	/// </summary>
	public void InitializeInterface(float scaleRatios,Rect size,Wars_SceneElements sceneUse,string lan,bool loadTexture)
	{
		if(loadTexture)
		{
			// When named is false, the object's name becomes the last path folder, and LoadTexture
			// adds suffixes such as "_normal".
			string textureExtra = !named?"/"+gameObject.name:string.Empty;
			string textureName = path;
			if(language)
				textureName = "Interface/EN/"+path+textureExtra;
			else
				textureName = "Interface/COMMON/"+path+textureExtra;
			// Before the first load, lastPath is primed with the EN or COMMON path. LoadTexture
			// then reloads only if lan gives a different path or no texture is set.
			if(!loaded)
				lastPath =  textureName;
			LoadTexture(lan);
		
		}
		Rect finalRect = size;
		if(!sceneHeight)
		{
			finalRect.height *=scaleRatios;
			finalRect.y *=scaleRatios;
		}
		else
		{
			finalRect.height = Screen.height;
			finalRect.y = finalRect.height/2 * -1;
		}
		if(!sceneeWidth)
		{
			finalRect.width *=scaleRatios;
			finalRect.x *=scaleRatios;
		}
		else
		{
			finalRect.width = Screen.width;
			finalRect.x = finalRect.width/2 * -1;
		}
		if(!circle)
		{
			detectPos = new Vector2[2];
			// detectPos[0] holds the x range and [1] the y range in screen pixels, from the
			// viewport position times screen size plus the inset. For example, x 0.5 on an
			// 800-pixel screen with inset x -100 and width 200 gives 300..500.
			detectPos[0] = new Vector2(transform.position.x*Screen.width + finalRect.x,transform.position.x*Screen.width + finalRect.x + finalRect.width);
			detectPos[1] = new Vector2(transform.position.y*Screen.height + finalRect.y,transform.position.y*Screen.height + finalRect.y + finalRect.height);
		}
		GetComponent<GUITexture>().pixelInset = finalRect;
		// Set only on the first call, so a later re-layout leaves a tracked finger in place. -1 is
		// the same value MouseUpEvent stores.
		if(!loaded)
			fingerId = -1;
		loaded = true;
	}
	public void SetSize()
	{
		
	}
	public void LoadTexture(string lan = null)
	{
		string textureExtra = !named?"/"+gameObject.name:string.Empty;
		string textureName = path;
		if(language)
			textureName = "Interface/"+lan+"/"+path+textureExtra;
		else
			textureName = "Interface/COMMON/"+path+textureExtra;
		Texture oldTexture;
		// Reloads when the path changed or the texture is missing. The old texture is unloaded
		// only after the new one is assigned.
		if(lastPath != textureName ||GetComponent<GUITexture>().texture ==null)
		{
			oldTexture = GetComponent<GUITexture>().texture;
			GetComponent<GUITexture>().texture = Resources.Load(textureName+(!named?"_normal":string.Empty),typeof(Texture)) as Texture;
			Resources.UnloadAsset(oldTexture);
		}
		// A hovered or pressed button shows mover or mclick, so normal is taken again only when
		// the path changed or none was kept.
		if(normal == null || lastPath != textureName)
			normal = GetComponent<GUITexture>().texture;
		if(clickTexture)
			try{
				// On a path change, the old pressed texture is cleared and unloaded so the null
				// check below loads the new one.
				if(lastPath != textureName)
				{
					oldTexture = mclick;
					mclick = null;
					Resources.UnloadAsset(oldTexture);
				}
				if(mclick == null)
					mclick = Resources.Load(textureName+"_pressed",typeof(Texture)) as Texture;}
			catch(System.Exception err){
				Debug.Log(gameObject.name+" cannot load texture : pressed ("+err.ToString()+")");
				clickTexture = false;
				
			}
		if(overTexture)
			try{
				if(lastPath != textureName)
				{
					oldTexture = mover;
					mover = null;
					Resources.UnloadAsset(oldTexture);
				}
				
				if(mover == null)
					mover = Resources.Load(textureName+"_over",typeof(Texture)) as Texture;}
			catch(System.Exception err){
				Debug.Log(gameObject.name+" cannot load texture : over ("+err.ToString()+")");
				overTexture = false;				
			}
		// Updated last, because every check above compares against the previous path.
		lastPath = textureName;
	}
	public void UnloadTexture()
	{
		Texture oldTexture;
		if(GetComponent<GUITexture>().texture != null)
		{
			oldTexture = GetComponent<GUITexture>().texture;
			GetComponent<GUITexture>().texture = null;
			normal = null;
			Resources.UnloadAsset(oldTexture);
		}
		if(mclick != null)
		{
			oldTexture = mclick;
			mclick = null;
			Resources.UnloadAsset(oldTexture);
		}	
		if(mover!= null)
		{
			oldTexture = mover;
			mover = null;
			Resources.UnloadAsset(oldTexture);
		}
	}
	void OnValidate()
	{
	}
	public void MouseClickEvent()
	{
		if(disabled)
			return;
		if(mclick != null)
			GetComponent<GUITexture>().texture = mclick;
	}
	public void MouseUpEvent()
	{
		if(disabled)
			return;
		// Restores normal unless the button already shows normal or the hover texture, so a hover
		// state survives the release.
		if(GetComponent<GUITexture>().texture != normal && GetComponent<GUITexture>().texture != mover)
			GetComponent<GUITexture>().texture  = normal;
		fingerId =-1;
	}
	public void MouseOverEvent()
	{
		
		// Unlike the other events, this one does not check disabled.
		if(mover!= null && GetComponent<GUITexture>().texture != mover)
			GetComponent<GUITexture>().texture = mover;
	}
	public void ClearMouseEvent()
	{
		if(disabled)
			return;
		if(GetComponent<GUITexture>().texture != normal)
			GetComponent<GUITexture>().texture = normal;
	}
	
	/// <summary>
	/// Bounds are inclusive. Circle buttons always return false here. Movable buttons recompute the
	/// rectangle from the current transform and pixelInset, because detectPos is fixed when
	/// InitializeInterface runs.
	/// </summary>
	public bool CheckMouseOver(Vector3 pos)
	{
		if(disabled)
			return false;
		
		if(!circle)
		{
			if(!movable)
			{
				if(pos.x >= detectPos[0].x && pos.x <= detectPos[0].y &&
				pos.y >= detectPos[1].x && pos.y <= detectPos[1].y)
					return true;
			}
			else
			{
				if(pos.x >= transform.position.x*Screen.width + GetComponent<GUITexture>().pixelInset.x)
					if(pos.x <=transform.position.x*Screen.width + GetComponent<GUITexture>().pixelInset.x+GetComponent<GUITexture>().pixelInset.width)
						if(pos.y >= transform.position.y*Screen.height + GetComponent<GUITexture>().pixelInset.y)
							if(pos.y <= transform.position.y*Screen.height + GetComponent<GUITexture>().pixelInset.y+GetComponent<GUITexture>().pixelInset.height)
								return true;
			}
		}
		return false;
	}
}
