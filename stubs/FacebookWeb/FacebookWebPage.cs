// Stand-in for the web page around the Facebook web build's player: it takes the player's Application.ExternalCall
// calls. A Credits order is never paid (unless a test's own code sets TestPaid) and answers through the game's failure
// callback; GetUserID answers the signed-in user's id.
using System;
using UnityEngine;
using Prime31;

internal static class FacebookWebPage {
	// Test switch: only a test's own code sets it; then orders are paid and booked on the server stand-in.
	internal static bool TestPaid;

	internal static void Install() {
		Application.ExternalCallHandler = Call;
	}

	static void Call(string functionName, object[] args) {
		Debug.Log("Web page stand-in: " + functionName + "(" + string.Join(", ", args ?? new object[0]) + ")");
		switch (functionName) {
		case "PlaceOrder": {
			// PlaceOrder(product id, order key, player version)
			int productId = Convert.ToInt32(args[0]);
			string key = Convert.ToString(args[1]);
			bool paid = false;
			try {
				paid = TestPaid && FacebookServer.BookOrder(productId);
			} catch (Exception e) {
				Debug.LogError("Web page stand-in: order not booked: " + e.Message);
			}
			Answer(typeof(FacebookProducts), paid ? "CreditsPurchaseSuccess" : "CreditsPurchaseFail", key);
		} break;
		case "GetUserID":
			Answer(typeof(TwitterInit), "SetFBUserID", Facebook.userId);
			break;
		default:
			Debug.Log("Web page stand-in: no function " + functionName);
			break;
		}
	}

	// As the page's SendMessage into the player, delivered on the next frame to the object holding the named script.
	static void Answer(Type script, string method, string value) {
		Debug.Log("Web page stand-in: answers " + method + "(" + value + ")");
		ServiceCallbacks.Post(() => {
			Component target = UnityEngine.Object.FindObjectOfType(script) as Component;
			if (target == null)
				Debug.Log("Web page stand-in: no " + script.Name + " for " + method);
			else
				target.gameObject.SendMessage(method, value);
		});
	}
}
