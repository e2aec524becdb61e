/*
 * Holds a product's name, id, description, image, gamecoins and credits. Through IJSONEncodeable
 * it turns them into JSON by copying each field into a dictionary under its own name and passing
 * that to JSON.Encode.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Prime31;

namespace Prime31
{
	[Serializable]
	public class FBProduct : IJSONEncodeable
	{
		public string name;
		public int id;
		public string description;
		public string image;
		public int gamecoins;
		public int credits;
		
		public string ToJSON() {
			IDictionary<string, object> dict = new Dictionary<string, object>();
			dict["name"] = name;
			dict["id"] = id;
			dict["description"] = description;
			dict["image"] = image;
			dict["gamecoins"] = gamecoins;
			dict["credits"] = credits;
			return JSON.Encode( dict );
		}
	}
	
}
