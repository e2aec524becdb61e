/*
 * Component exposing a public list of VaultIcon, created empty with each instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class VaultManager : MonoBehaviour 
{
	public List<VaultIcon> IconList = new List<VaultIcon>();
	
	void Start () 
	{
	
	}
	
	
	void Update () 
	{
	
	}
}
