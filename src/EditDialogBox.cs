/*
 * Lays out a dialog whose body is an editable input box instead of a label. Setup moves the body
 * text into InputLabel, derives its own paddings from the base ones, and sizes the input
 * background and collider to BodyHeight. It then stacks the header (or the logo when the header is
 * empty), the input and the button downward from the top of a background scaled to the summed
 * height. It also stores a static postTweet action that posts whatever InputLabel holds when the
 * action runs.
 */
using UnityEngine;
using System;

public class EditDialogBox : DialogBox {
	public GameObject InputBox;
	public UILabel InputLabel;
	public UISprite InputBG;
	public UISprite TwitterLogo;
	public float BodyHeight = 200; 
		//dialog box will scale body sprite based on this height
	private float modifiedTTHpadding;
	private float modifiedHTBpadding;
	private float modifiedBTBpadding;
	
	/// <summary>
	/// Static, so it refers to whichever box ran Setup most recently.
	/// </summary>
	public static Action postTweet;
	
	public override DialogBox Setup (string header, string body) {
		
		postTweet = () => {
			TwitterAndroid.postUpdate(this.InputLabel.text);
		};
		
		HeaderLabel.text = header;
		BodyLabel.text = string.Empty;
		InputLabel.text = body;
		
		// Relative to the base DialogBox paddings: 20 more above the header, 40 less before the
		// body and 20 less before the buttons.
		modifiedTTHpadding = topToHeaderPadding + 20f;
		modifiedHTBpadding = headerToBodyPadding - 40f;
		modifiedBTBpadding = bodyToButtonPadding - 20f;
		
		// adjust the sizes so that we scale with the body size
		Vector3 localScale = InputBG.transform.localScale;
		localScale.y = BodyHeight;
		InputBG.transform.localScale = localScale;
		
		// size the collider to fit the body box too.
		localScale = InputBox.GetComponent<BoxCollider>().size;
		// With BodyHeight 200 the collider is 170 tall and centered at y = -100, so it hangs
		// downward from the input box origin.
		localScale.y = BodyHeight-30;
		InputBox.GetComponent<BoxCollider>().size = localScale;
		
		localScale = InputBox.GetComponent<BoxCollider>().center;
		localScale.y = -1*BodyHeight/2;
		InputBox.GetComponent<BoxCollider>().center = localScale;
		
		float headerHeight;
		// An empty header shows the logo in its place, with a fixed height of 46.5.
		if (header.Equals(string.Empty)) {
			TwitterLogo.enabled = true;
			headerHeight = 46.5f;
		} else {
			TwitterLogo.enabled = false;
			headerHeight = HeaderLabel.relativeSize.y*HeaderLabel.cachedTransform.localScale.y;
		}
		float buttonHeight = ButtonPrefab.Sprite.relativeSize.y*ButtonPrefab.Sprite.cachedTransform.localScale.y;
		
		// Positions below are measured from the center, so the top edge is at totalHeight / 2 and
		// each element sits there minus the space above it.
		float totalHeight = modifiedTTHpadding + headerHeight +
			modifiedHTBpadding + BodyHeight + modifiedBTBpadding + 
			buttonHeight + buttonToBottomPadding;
		
		Vector3 position;
		
		if (header.Equals(string.Empty)) {
			position = TwitterLogo.transform.localPosition;
			position.y = totalHeight / 2 - modifiedTTHpadding;
			TwitterLogo.transform.localPosition = position;
		}
		else {
			position = HeaderLabel.transform.localPosition;
			position.y = totalHeight / 2 - modifiedTTHpadding;
			HeaderLabel.transform.localPosition = position;
		}
		
		localScale = BackgroundSprite.transform.localScale;
		localScale.y = totalHeight;
		BackgroundSprite.transform.localScale = localScale;
		
		position = InputBox.transform.localPosition;
		position.y = totalHeight / 2 -  
			(modifiedTTHpadding + headerHeight + modifiedHTBpadding);
		InputBox.transform.localPosition = position;
		
		// Puts the button center half a button height plus the bottom padding above the bottom
		// edge at -totalHeight / 2.
		ButtonYPosition = buttonHeight/2 + buttonToBottomPadding - (totalHeight / 2);
		
		return this;
	}
	
}
