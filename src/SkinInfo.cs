/*
 * Plain data component holding one skin's icon, price, name, description and type.
 */
using System.Xml.XPath;
using System.Xml.Serialization;
using UnityEngine;

public class SkinInfo : MonoBehaviour
{
	public string IconSprite;
	public int SkinCost;
	public string SkinName;
	public string SkinDescription;
    public SkinManager.SkinTypes SkinType;
}
