/*
 * Creates modal dialog boxes and stacks them, keeping open boxes in a list whose count sets each
 * new box's depth. Each add path instantiates a prefab and reparents it under an anchor while
 * keeping its prefab scale. It then pushes the box forward by five z units per open box, puts the
 * click shield one unit behind it and disables the menu and start-run touch targets.
 * DismissDialogBox removes and destroys a box. It then hides the shield and restores the touch
 * targets if none remain, or moves the shield behind the new top box. The ad helpers reuse this
 * stacking and attach a click handler.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DialogManager : MonoBehaviour {
	/// <summary>
	/// Set by Awake so other components can reach the manager statically; the last instance to wake
	/// replaces any earlier one.
	/// </summary>
	public static DialogManager SharedInstance;
	/// <summary>
	/// Open boxes in the order added; its count drives the z offsets of new boxes and of the
	/// shield.
	/// </summary>
	private List<DialogBox> DialogBoxes = new List<DialogBox>();
	public UIButtonMessage MenuTouch;
	public UIButtonMessage StartRunTouch;
	public UIAnchor DialogAnchor;
	public UIAnchor EditAnchor;
	
	public DialogBox DialogBoxPrefab;
	public EditDialogBox EditDialogBoxPrefab;
	public AdDialogBox TempleRunAdBoxPrefab;
	public AdDialogBox TinyHeroesAdBoxPrefab;
	public UIPanel ClickShieldPanel;
	
	void Awake () {
		SharedInstance = this;
	}
	
	/// <summary>
	/// Returns the box so callers can add buttons; editable boxes come from the edit prefab and sit
	/// under EditAnchor, others under DialogAnchor.
	/// </summary>
	public DialogBox AddDialogBox(string header, string body, bool editable = false)
	{
		DialogBox newDialog;
		
		if (editable) {
			newDialog = (EditDialogBox)Instantiate(EditDialogBoxPrefab);
		}
		else {
			newDialog = (DialogBox)Instantiate(DialogBoxPrefab);
		}
		
		// Captured before reparenting because assigning transform.parent keeps the world
		// transform, which would otherwise alter the prefab's local scale under the anchor.
		Vector3 originalscale = newDialog.transform.localScale;
		Vector3 originalposition = newDialog.transform.localPosition;
		
		if (editable) {
			newDialog.transform.parent = EditAnchor.transform;
		}
		else {
			newDialog.transform.parent = DialogAnchor.transform;
		}
		newDialog.transform.localScale = originalscale;
		
		newDialog.Setup(header, body);
		
		DialogBoxes.Add(newDialog);
		
		// The box is counted before this, so with two boxes already open the new one is the third
		// and sits at z = -15.
		originalposition.z = -DialogBoxes.Count*5;
		newDialog.transform.localPosition = originalposition;
		
		// move the click shield so that it's right below the current Dialog.
		Vector3 shieldPos = ClickShieldPanel.transform.localPosition;
		// Continuing the example, the shield goes to -15 + 1 = -14, between the new box and the
		// older ones at -5 and -10.
		shieldPos.z = (-DialogBoxes.Count)*5+1;
		ClickShieldPanel.transform.localPosition = shieldPos;
		ClickShieldPanel.gameObject.SetActiveRecursively(true);
		
		// Disabling the menu and start-run touch targets keeps taps behind the dialog from
		// reaching them.
		Set3DUI(false);
		
		return newDialog;
	}
	
	public void AddOKDialogBox (string header, string body) {
		DialogBox newbox = AddDialogBox(header, body);
		newbox.AddDismissButton("OK");
	}
	
	/// <summary>
	/// Same stacking as AddDialogBox, but from an ad prefab with no header or body text; SetupAd
	/// receives the click handler.
	/// </summary>
	public void AddTempleRunAd() {
		AnalyticsManager.logEvent("Temple Run Ad Show", false);
		AdDialogBox newad = (AdDialogBox)Instantiate(TempleRunAdBoxPrefab);
		
		Vector3 originalscale = newad.transform.localScale;
		Vector3 originalposition = newad.transform.localPosition;
		
		newad.transform.parent = DialogAnchor.transform;
		newad.transform.localScale = originalscale;
		DialogBoxes.Add(newad);
		
		originalposition.z = -DialogBoxes.Count*5;
		newad.transform.localPosition = originalposition;
		
		// move the click shield so that it's right below the current Dialog.
		Vector3 shieldPos = ClickShieldPanel.transform.localPosition;
		shieldPos.z = (-DialogBoxes.Count)*5+1;
		ClickShieldPanel.transform.localPosition = shieldPos;
		ClickShieldPanel.gameObject.SetActiveRecursively(true);
		
		Set3DUI(false);
		
		// The handler logs the clickthrough, opens the store page and then dismisses this ad
		// through its own Dismiss.
		newad.SetupAd(() => { 
			AnalyticsManager.logEvent("Temple Run Ad Clickthrough", false);
			Debug.Log("WE ARE HEADED TO DOWNLOAD TEMPLE RUN!");
			Application.OpenURL("market://details?id=com.imangi.templerun");
			newad.Dismiss();
		});
	}
	
	/// <summary>
	/// Same flow as AddTempleRunAd, using the other ad prefab and a different target address.
	/// </summary>
	public void AddTinyHeroesAd() {
		AnalyticsManager.logEvent("Tiny Heroes Ad Show", false);
		AdDialogBox newad = (AdDialogBox)Instantiate(TinyHeroesAdBoxPrefab);
		
		Vector3 originalscale = newad.transform.localScale;
		Vector3 originalposition = newad.transform.localPosition;
		
		newad.transform.parent = DialogAnchor.transform;
		newad.transform.localScale = originalscale;
		DialogBoxes.Add(newad);
		
		originalposition.z = -DialogBoxes.Count*5;
		newad.transform.localPosition = originalposition;
		
		// move the click shield so that it's right below the current Dialog.
		Vector3 shieldPos = ClickShieldPanel.transform.localPosition;
		shieldPos.z = (-DialogBoxes.Count)*5+1;
		ClickShieldPanel.transform.localPosition = shieldPos;
		ClickShieldPanel.gameObject.SetActiveRecursively(true);
		
		Set3DUI(false);
		
		newad.SetupAd(() => { 
			AnalyticsManager.logEvent("Tiny Heroes Ad Clickthrough", false);
			Debug.Log("WE ARE HEADED TO DOWNLOAD TINY HEROES!");
			Application.OpenURL("http://www.promo-site.example");
			newad.Dismiss();
		});
	}
	
	/// <summary>
	/// Built from an ordinary dialog instead of an ad prefab, so it gets AddDialogBox's stacking;
	/// "Nah" only closes it.
	/// </summary>
	public void AddSimpleTinyHeroesAd() {
		AnalyticsManager.logEvent("Tiny Heroes Ad Show", false);
		
		DialogBox newad = AddDialogBox("Tiny Heroes",
			"Don't play the hero,\nSLAY the hero!\n\nTiny Heroes, free on iOS!");
		newad.AddDismissButton("Nah");
		newad.AddButton("Get it!", () => {
			AnalyticsManager.logEvent("Tiny Heroes Ad Clickthrough", false);
			Application.OpenURL("http://www.promo-site.example");
			newad.Dismiss();
		});
	}
	
	/// <summary>
	/// After removal the shield is placed from the new count, so closing the top one of three boxes
	/// moves it to -9, just behind the box at -10.
	/// </summary>
	public void DismissDialogBox(DialogBox box) {
		DialogBoxes.Remove(box);
		Destroy(box.gameObject);
		
		if (DialogBoxes.Count == 0) {
			ClickShieldPanel.gameObject.SetActiveRecursively(false);
			Set3DUI(true);
		}
		else {
			Vector3 shieldPos = ClickShieldPanel.transform.localPosition;
			shieldPos.z = (-DialogBoxes.Count)*5+1;
			ClickShieldPanel.transform.localPosition = shieldPos;
			ClickShieldPanel.gameObject.SetActiveRecursively(true);
			
			Set3DUI(false);
		}
	}
	
	/// <summary>
	/// Switches the menu and start-run touch targets together; the shown code passes true only once
	/// no dialog is left open.
	/// </summary>
	private void Set3DUI (bool state) {
		MenuTouch.gameObject.SetActiveRecursively(state);
		StartRunTouch.gameObject.SetActiveRecursively(state);
	}
}
