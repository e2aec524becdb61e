/*
 * Switches between the main game camera and this menu camera, moving this camera between a
 * zoomed-out and a zoomed-in pose with iTween events. ZoomIn and ZoomOut set the start pose, the
 * camera and UI input, and the game mode. ZoomedIn and ZoomedOut do the work after each move.
 * After ZoomedOut, or after Reset, the main camera renders and takes UI input again.
 */
using UnityEngine;
using System.Collections;

public class MenuGUICamera : MonoBehaviour {
	
	public GameCamera MainGameCamera;
	public iTweenEvent ZoomInEvent;
	public iTweenEvent ZoomOutEvent;
	public GameMaster GameMaster;
	
	public bool ShowingMenu;
	
	public Transform ZoomedOutTransform;
	public Transform ZoomedInTransform;
	
	public bool IsZoomedIn = false;
	
	
	// Use this for initialization
	void Start () {
		// The main camera alone renders at startup, until a zoom begins.
		GetComponent<Camera>().enabled = false;
	}
	
	void OnRunAgainClicked()
	{
		ZoomOut();
	}
	
	public void CrossFadeOut()
	{
		ScreenWipe.use.CrossFadePro(GetComponent<Camera>(), MainGameCamera.GetComponent<Camera>(), 1.0f);
	}
	
	public IEnumerator ZoomInCrossFade(float time)
	{
		yield return new WaitForEndOfFrame();
		ZoomIn();
	}
	
	public void ZoomIn()
	{
		ShowingMenu = true;
		
		// Rendering and UI input pass to this camera, and the move always starts from the
		// zoomed-out pose.
		MainGameCamera.GetComponent<Camera>().enabled = false;
		GetComponent<Camera>().enabled = true;
		MainGameCamera.GetComponent<UICamera>().enabled = false;
		GetComponent<UICamera>().enabled = true;
		transform.position = ZoomedOutTransform.position;
		transform.eulerAngles = ZoomedOutTransform.eulerAngles;
		ZoomInEvent.Play();
		
		// The equip GUI is hidden and the mode set to Menu as soon as the zoom-in starts, without
		// waiting for it to finish.
		GameMaster.SetGameGUI(GameMaster.EquipGUI, false);	
		GameMaster.CurrentGameMode = GameMaster.GameMode.Menu;
		GameMaster.HideBuyLabels();
	}
	
	public void ZoomOut()
	{
		// Outside the Facebook build, the full starting-area mesh replaces the cropped one,
		// undoing what ZoomedIn did.
		if(!ProgressManager.SharedInstance.isFacebook)
		{
			StartingArea.SharedInstance.MainMesh.enabled = true;
			StartingArea.SharedInstance.CroppedMesh.enabled = false;
		}
		
		ShowingMenu = false;
		
		MainGameCamera.GetComponent<Camera>().enabled = false;
		GetComponent<Camera>().enabled = true;
		MainGameCamera.GetComponent<UICamera>().enabled = false;
		// Both UI cameras stay off during the zoom-out, so UI input is off until ZoomedOut hands
		// it back to the main camera.
		GetComponent<UICamera>().enabled = false;
		transform.position = ZoomedInTransform.position;
		transform.eulerAngles = ZoomedInTransform.eulerAngles;
		ZoomOutEvent.Play();
		
		GameMaster.CurrentGameMode = GameMaster.GameMode.Staging;
	}
	
	public void ZoomedIn()
	{
		GameMaster.BounceBuyLabels();
		IsZoomedIn = true;
		// The cropped mesh is shown only after the zoom-in has finished and only outside the
		// Facebook build.
		if(!ProgressManager.SharedInstance.isFacebook)
		{
			StartingArea.SharedInstance.MainMesh.enabled = false;
			StartingArea.SharedInstance.CroppedMesh.enabled = true;
		}
	}
	
	public void ZoomedOut()
	{
		IsZoomedIn = false;
		
		MainGameCamera.GetComponent<Camera>().enabled = true;
		GetComponent<Camera>().enabled = false;
		MainGameCamera.GetComponent<UICamera>().enabled = true;
		GetComponent<UICamera>().enabled = false;
		
		// Before the tutorial is complete, the equip GUI stays hidden after zooming out.
		if(ProgressManager.SharedInstance.TutorialComplete()) {
			GameMaster.SetGameGUI(GameMaster.EquipGUI, true);	
		}
	}
	
	public void Reset()
	{
		// Restores the camera and UI input that ZoomedOut gives, without changing the GUI or
		// IsZoomedIn.
		MainGameCamera.GetComponent<Camera>().enabled = true;
		GetComponent<Camera>().enabled = false;
		MainGameCamera.GetComponent<UICamera>().enabled = true;
		GetComponent<UICamera>().enabled = false;	
	}
}
