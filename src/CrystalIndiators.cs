/*
 * Mirrors the character's mana count onto the crystal sprites, lighting the first count sprites
 * and dimming the rest. It repaints only when the count or the static mana-metabolism flag
 * changes. In Run mode the fourth crystal's tint also shows the metabolism state.
 */
using UnityEngine;
using System.Collections.Generic;

public class CrystalIndiators : MonoBehaviour
{
	public List<UISprite> Crystals = new List<UISprite>();
	public Character MainCharacter;
	public int lastCount = -1;
	
	private static bool _manaMetabolismActive = false;
	public static bool ManaMetabolismActive
	{
		get { return _manaMetabolismActive; }
		// The change flag is raised only on a real change. Update repaints for it, but clears it
		// only through SetManaMetabolism in Run mode.
		set
		{
			if (value != _manaMetabolismActive)
				ManaMetabolismStatusChanged = true;
			
			_manaMetabolismActive = value;
		}
	}
	
	private static bool ManaMetabolismStatusChanged = false;
		
	public static CrystalIndiators SharedInstance = null;
	
	// Use this for initialization
	void Start ()
	{
		SharedInstance = this;
		Reset();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (SharedInstance == null)
			SharedInstance = this;
		
		int count = MainCharacter.ManaCount;
		if (count != lastCount || ManaMetabolismStatusChanged)
		{
			lastCount = count;
			int X = 0;
			foreach (UISprite sprite in Crystals)
			{
				if (X < count)
				{
					SetOn(sprite);
				}
				else
				{
					SetOff(sprite);
				}
				X++;
			}
			
			if (MainCharacter.Mode == Character.CharacterMode.Run)
			{
				SetManaMetabolism();	
			}
		}
	}
	
	public void Reset()
	{
		foreach (UISprite sprite in Crystals)
		{
			SetOff(sprite);
		}
		// Setting -1 makes the next Update repaint for any non-negative count.
		lastCount = -1;
	}
	
	private void SetManaMetabolism()
	{
		// The fourth crystal gets alpha 0 while metabolism is active, full at 4 mana and half
		// otherwise, so Crystals needs at least four sprites.
		float val = 0.5f;
		if (ManaMetabolismActive)
			val = 0;
		else if (MainCharacter.ManaCount == 4)
			val = 1;
		
		Crystals[3].color = new Color(val, val, val, val);
		ManaMetabolismStatusChanged = false;
	}
	private void SetOff(UISprite sprite)
	{
		sprite.spriteName = "mana_empty";
		float v = 0.5f;
		sprite.color = new Color(v, v, v, v);
	}
	
	private void SetOn(UISprite sprite)
	{
		sprite.spriteName = "mana_collected";
		float v = 1;
		sprite.color = new Color(v, v, v, v);
	}
}
