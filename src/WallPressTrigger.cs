/*
 * Adds nothing to TrapTrigger. The first contact broadcasts Play to the parent hierarchy, and it
 * re-arms on spawn.
 */
using UnityEngine;

public class WallPressTrigger : TrapTrigger 
{
	
}
