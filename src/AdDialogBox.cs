/*
 * Wires a two-button ad dialog: the dismiss button closes it and the other button runs the
 * caller's action.
 */
using System;

public class AdDialogBox : DialogBox
{
	public DialogBoxButton DismissButton;
	public DialogBoxButton GetAppButton;

	public UISprite AdBackground;

	public DialogBox SetupAd(Action adAction)
	{
		DismissButton.OnClickAction = () =>
		{
			Dismiss();
		};

		GetAppButton.OnClickAction = adAction;

		return this;
	}
}
