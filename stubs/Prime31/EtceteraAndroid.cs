// Stand-in for Prime31's Etcetera Android plug-in: only the review prompt, which is logged.
using UnityEngine;

public class EtceteraAndroid {
	public static void askForReview(int launchesUntilPrompt, int hoursUntilFirstPrompt, int hoursBetweenPrompts, string title, string message, bool isAmazonAppStore) {
		Debug.Log("EtceteraAndroid stand-in: review request \"" + title + "\" / \"" + message + "\" (launches " + launchesUntilPrompt
			+ ", first after " + hoursUntilFirstPrompt + " h, every " + hoursBetweenPrompts + " h, " + (isAmazonAppStore ? "Amazon Appstore" : "Google Play") + ")");
	}
}
