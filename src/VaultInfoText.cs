/*
 * Fills a label template with collectable progress. Initialize caches the label and its first
 * text, then replaces $X and $Y with the obtained count and the total.
 */
using UnityEngine;

public class VaultInfoText : MonoBehaviour {
	
	UILabel label;
	
	string originalText;
	
	void Initialize() {
		if( ProgressManager.SharedInstance != null ) {
			if( label == null ) {
				label = this.gameObject.GetComponent<UILabel>();
			}
			
			// cache
			if( originalText == null || originalText == string.Empty ) {
				originalText = label.text;
			}
			
			if( label ) {
				int current = ProgressManager.SharedInstance.NumberOfCollectablesObtained();
				int max = (int)Collectible.CollectibleType.Max;
			
				string newText = originalText;
				// With 3 of 10 obtained, the text gets 3 and 10; once current reaches Max, the
				// placeholders become all and the.
				if( current < max ) {
					newText = newText.Replace("$X", current.ToString());
					newText = newText.Replace("$Y", max.ToString());
				}else {
					newText = newText.Replace("$X", "all");	
					newText = newText.Replace("$Y", "the");
				}
			
				label.text = newText;
			}
		}
	}
	
}
