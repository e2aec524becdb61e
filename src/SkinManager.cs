/*
 * Buys, equips and describes character skins. Equipping swaps the character's skinned mesh for one
 * of the Skins renderers, remaps bones by name, saves the choice and rebuilds the accessories.
 * Name, icon, description and price come from SkinInfo by linear search. SharedInstance is set in
 * Awake, so other code reaches the most recently awoken instance.
 */
using UnityEngine;
using System.Collections.Generic;


public class SkinManager : MonoBehaviour 
{
    public enum SkinTypes
    {
        EpicKnight = 0,
        MayorKnight = 1,
        ChickenSuit = 2,
        MarathonKnight = 3,
        DreadKnight = 4,        
        /// <summary>
        /// Max is one past the last skin value.
        /// </summary>
        Max = 5,
    }

	public static SkinManager SharedInstance;

	public SkinTypes CurrentSkin = SkinTypes.EpicKnight; 
	public SkinnedMeshRenderer[] Skins;

	public List<SkinInfo> SkinInfo;

	public GameObject MayorHatPrefab;
	public GameObject MayorMonoclePrefab;
	
	internal GameObject MyHat;
	internal GameObject MyMonocle;
	// The material instance the last swap made, freed on the next.
	Material swapMaterial;
	
	void Awake ()
	{
		SharedInstance = this;
	}

    /// <summary>
    /// Returns true only for a skin that is not yet unlocked and whose price fits the current loot;
    /// in that case it unlocks the skin, spends the loot, plays the purchase sound and logs the
    /// skin name. It returns false for skins already owned and for skins the player cannot afford.
    /// </summary>
    public bool PurchaseSkin(SkinTypes skin)
    {
        if(!ProgressManager.SharedInstance.IsSkinUnlocked(skin))
        {
            if(SkinPrice(skin) <= ProgressManager.SharedInstance.GetCurrentLoot())
            {
                ProgressManager.SharedInstance.UnlockSkin(skin);
                ProgressManager.SharedInstance.SpendLoot(SkinPrice(skin));
			    AudioManager.Play("Buystuff_02");
				Dictionary<string,string> analytics_parameters = new Dictionary<string,string>();
				analytics_parameters.Add("Skin",SkinName(skin));
				AnalyticsManager.logEvent("Skin Purchased",analytics_parameters);
                return true;
            }
            return false;
        }

        return false;
    }
	
    public void EquipSavedSkin()
    {
        EquipSkin(ProgressManager.SharedInstance.GetCurrentSkin());
    }

    /// <summary>
    /// Skins is indexed by the enum's integer value, so its order must match SkinTypes; for
    /// example, ChickenSuit uses Skins[2].
    /// </summary>
    public void EquipSkin(SkinTypes newskin)
    {
        MeshSwap( Skins[(int)newskin] );
        CurrentSkin = newskin;
        ProgressManager.SharedInstance.SaveCurrentSkin(newskin);
		EquipAccessories();
    }
	
	/// <summary>
	/// Rebuilds the bone array in the new renderer's bone order from the character's own bones with
	/// the same names, because the mesh's bone weights index that order. The first name match wins.
	/// </summary>
	void MeshSwap( SkinnedMeshRenderer newMeshRenderer)
	{
        Mesh newMesh = newMeshRenderer.sharedMesh;

        SkinnedMeshRenderer myRenderer = Character.SharedInstance.CharacterVisualization.GetComponentInChildren<SkinnedMeshRenderer>();

        myRenderer.sharedMesh = newMesh;

        List<Transform> newTransforms = new List<Transform>();
        
        foreach(Transform bone in newMeshRenderer.bones)
        {
            foreach(Transform myBone in myRenderer.bones)
            {
                if( myBone.name == bone.name )
                {
                    newTransforms.Add( myBone );
                    break;
                }
            }
        }

        myRenderer.bones = newTransforms.ToArray();

        // A new material instance is created on every swap, so the shared source material is never
        // modified; the previous swap's instance is destroyed.
        if (swapMaterial != null) Destroy(swapMaterial);
        myRenderer.material = swapMaterial = new Material( newMeshRenderer.sharedMaterial );
	}

	public void EquipAccessories()
	{
		// Clearing first means each call leaves at most one hat and one monocle, and only for
		// MayorKnight.
		DestroyAccessories ();
		if(CurrentSkin == SkinTypes.MayorKnight)
		{
			if(MyHat == null){
				MyHat = (GameObject)Instantiate(MayorHatPrefab);
				MyHat.transform.parent = Character.SharedInstance.HeadTransform;
				MyHat.transform.localPosition = new Vector3(-0.65f,0,0);
				MyHat.transform.localEulerAngles = new Vector3(-90,0,90);
			}
			if(MyMonocle == null){
				MyMonocle = (GameObject)Instantiate(MayorMonoclePrefab);
				MyMonocle.transform.parent = Character.SharedInstance.HeadTransform;
				MyMonocle.transform.localPosition = new Vector3(-0.25f,0.303f,0.121f);
				MyMonocle.transform.localEulerAngles = new Vector3(70.14f,94.46f,94.74f);
			}
		}
	}
	
	public void DestroyAccessories()
	{
		if(MyHat != null){
			Destroy(MyHat);
			MyHat = null;
		}
		if(MyMonocle != null){
			Destroy(MyMonocle);
			MyMonocle = null;
		}
	}
	
	/// <summary>
	/// Detaches the accessories and gives them physics so they fall freely; the references are
	/// kept, so DestroyAccessories still removes them later.
	/// </summary>
	public void DropAccessories()
	{
		if(MyHat != null){
			MyHat.transform.parent = null;
			MyHat.AddComponent<Rigidbody>();
			MyHat.AddComponent<BoxCollider>();
		}
		if(MyMonocle != null){
			MyMonocle.transform.parent = null;
			MyMonocle.AddComponent<Rigidbody>();
			MyMonocle.AddComponent<BoxCollider>();
		}
	}

    /// <summary>
    /// Returns a path under Skins/ for the first matching entry, or an empty string if no entry
    /// matches.
    /// </summary>
    public string SkinIconForType(SkinTypes type)
    {
		foreach(SkinInfo info in SkinInfo)
        {
            if(info.SkinType == type)
                return "Skins/" + info.IconSprite;
        }

        return string.Empty;
    }

	public string SkinName(SkinTypes type)
    {
		foreach(SkinInfo info in SkinInfo)
        {
			if(info.SkinType == type)
				return info.SkinName;
        }

        return string.Empty;
    }
	
	public string SkinDescription(SkinTypes type)
    {
		foreach(SkinInfo info in SkinInfo)
        {
			if(info.SkinType == type)
				return info.SkinDescription;
        }

        return string.Empty;
    }
	
	/// <summary>
	/// A type with no SkinInfo entry is priced at 0.
	/// </summary>
	public int SkinPrice(SkinTypes type)
    {
		foreach(SkinInfo info in SkinInfo)
        {
			if(info.SkinType == type)
				return info.SkinCost;
        }

        return 0;
    }
}
