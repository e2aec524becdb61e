/*
 * Rotates a label through three promo messages in order, then wraps back to the first.
 */
using UnityEngine;

public class THAddTextCycler : MonoBehaviour
{
	private int OnText = 0;
	
	private UILabel label;
	
	private float TimeTillNext = 3.0f;
	
	void Start ()
	{
		TimeTillNext = 3.0f;
		label = GetComponent<UILabel>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		TimeTillNext -= Time.deltaTime;
		
		if (TimeTillNext <= 0)
		{
			// Each step adds 5 s, and case 0 takes 2 back. The first message therefore appears at
			// 3 s and stays 3 s, and the others stay 5 s each.
			TimeTillNext += 5.0f;
			
			switch (OnText)
			{
			case 0:
				label.text = "This time...\n\n      You are the dungeon!";
				TimeTillNext -= 2.0f;
				break;
			case 1:
				label.text = "Epic Tower Defense!\n\n    Traps, Defense, Critters!";
				break;
			case 2:
				label.text = "Over 40 Defenses to unlock!\n\n  Tons of crazy levels!";
				// Setting -1 lets the OnText++ below wrap the cycle back to 0.
				OnText = -1;
				break;
			}
			OnText++;
		}
	}
}
