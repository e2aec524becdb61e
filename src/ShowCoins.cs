using UnityEngine;

public class ShowCoins : MonoBehaviour
{
    public Character MainCharacter;

    private UILabel Label;
    private int current = -1;

    // Use this for initialization
    void Start()
    {
        Label = GetComponent<UILabel>();
    }

    // Update is called once per frame
    void Update()
    {
        // Updates only during a run, so the last value stays on screen afterward.
        if(MainCharacter.Mode != Character.CharacterMode.Run)
            return;
		
		// Reduce the work done in this function by doing nothing if the coin value hasn't changed since last call
        if (Label != null && current != MainCharacter.lootCollected)
        {
			current = MainCharacter.lootCollected;
            Label.text = MainCharacter.lootCollected.ToString("##,0");
        }
    }
}
