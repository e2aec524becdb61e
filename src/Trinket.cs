/*
 * Data component for one trinket: type, text, price and an icon path built under trinkets/.
 */
using System;
using System.Xml.XPath;
using System.Xml.Serialization;
using UnityEngine;

public class Trinket : MonoBehaviour
{
	public TrinketManager.TrinketType Type;
	public string IconName;
	public string Name = "Name";
	public string Description = "Description";
	public int Price = 75000;

	public string FullIconName()
	{
		return "trinkets/" + IconName;
	}
}
