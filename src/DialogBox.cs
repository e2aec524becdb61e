/*
 * Lays out a message dialog. Setup fills the labels, stretches the background to fit the header,
 * the body and one button row plus fixed paddings, and records the y of the button row. AddButton
 * must follow Setup, since it clones the button prefab and places up to two buttons at that y.
 * Clicks run each button's OnClickAction, and Dismiss hands the box to DialogManager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DialogBox : MonoBehaviour
{
	public DialogBoxButton ButtonPrefab;
	public UILabel HeaderLabel;
	public UILabel BodyLabel;
	public UISlicedSprite BackgroundSprite;

	internal float ButtonYPosition;
	public List<DialogBoxButton> Buttons = new List<DialogBoxButton>();

	protected static float topToHeaderPadding = 25;
	protected static float headerToBodyPadding = 10;
	protected static float bodyToButtonPadding = 20;
	protected static float buttonToBottomPadding = 20;
	protected static float TwoButtonXOffset = 108;

	public virtual DialogBox
   Setup(string header, string body)
	{
		HeaderLabel.text = header;
		BodyLabel.text = body;

		float lblHeight = HeaderLabel.relativeSize.y * HeaderLabel.cachedTransform.localScale.y;
		float bodyHeight = BodyLabel.relativeSize.y * BodyLabel.cachedTransform.localScale.y;
		float btnHeight = ButtonPrefab.Sprite.relativeSize.y * ButtonPrefab.Sprite.cachedTransform.localScale.y;

		// Example: a header of 30, a body of 60 and a button of 40 give 25+30+10+60+20+40+20 =
		// 205.
		float totalHeight = topToHeaderPadding + lblHeight + headerToBodyPadding + bodyHeight + bodyToButtonPadding + btnHeight + buttonToBottomPadding;

		var scale = BackgroundSprite.transform.localScale;
		scale.y = totalHeight;
		BackgroundSprite.transform.localScale = scale;

		var labelPos = HeaderLabel.transform.localPosition;
		// Y is measured from the box centre, so with a height of 205 the header goes at 102.5-25 =
		// 77.5.
		labelPos.y = totalHeight/2 - topToHeaderPadding;
		HeaderLabel.transform.localPosition = labelPos;

		var bodyPos = BodyLabel.transform.localPosition;
		bodyPos.y = totalHeight/2 - (topToHeaderPadding + lblHeight + headerToBodyPadding);
		BodyLabel.transform.localPosition = bodyPos;

		// With the same numbers, the button centre sits at 20+20-102.5 = -62.5.
		ButtonYPosition = btnHeight/2 + buttonToBottomPadding - totalHeight/2;

		return this;
	}

	public void AddButton(string text, Action buttonAction)
	{
		// A third button is only logged and is not added.
		if (Buttons.Count > 1)
		{
			Debug.Log ("Can't have a dialog with more than 2 buttons");
			return;
		}

		var button = (DialogBoxButton)GameObject.Instantiate(ButtonPrefab);
		Buttons.Add(button);

		// The scale is kept across reparenting so the clone keeps the prefab's scale.
		var v3 = button.transform.localScale;

		button.transform.parent = transform;
		button.transform.localScale = v3;
		button.Label.text = text;
		button.OnClickAction = buttonAction;

		RepositionButtons();
	}

	public void AddDismissButton(string text)
	{
		AddButton(text, () => Dismiss());
	}

	protected void RepositionButtons()
	{
		switch (Buttons.Count)
		{
			case 1:
				Buttons[0].transform.localPosition = new Vector2(0, ButtonYPosition);
				break;
			case 2:
				Buttons[0].transform.localPosition = new Vector2(-TwoButtonXOffset, ButtonYPosition);
				Buttons[1].transform.localPosition = new Vector2(+TwoButtonXOffset, ButtonYPosition);
				break;
			default:
				break;
		}
	}

	public void Dismiss()
	{
		DialogManager.SharedInstance.DismissDialogBox(this);
	}
}

public class DialogBoxButton : MonoBehaviour
{
	public UILabel Label;
	public UISprite Sprite;

	public Action OnClickAction;

	void OnClick ()
	{
		if (OnClickAction != null)
		{
			OnClickAction();
		}
	}
}
