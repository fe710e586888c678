/*
 * Relays UI button events to game systems. Most handlers play the shared click sound first and
 * then forward to the LevelControl or MenuGUIManager singleton instance. A few handlers set static
 * flags or call Application directly.
 */
using UnityEngine;

public class GUIEvents : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}

	public void Pause(){

		PlaySound.Click.PlayButtonSound ();

		LevelControl.instance.GameStatusChange (GameStatus.Pause);
	}

	public void Resume(){

		PlaySound.Click.PlayButtonSound ();

		LevelControl.instance.GameStatusChange (GameStatus.Resume);
	}

	public void Restart(){

		PlaySound.Click.PlayButtonSound ();

		LevelControl.instance.GameStatusChange (GameStatus.Restart);
	}

	public void GotoMenu(bool levelMap){

		PlaySound.Click.PlayButtonSound ();

		LevelControl.instance.MenuButton_Click (levelMap);
	}

	public void ShowMap(bool show){

		PlaySound.Click.PlayButtonSound ();

		// This flag is static, so it is shared by all IndicatorDistance code.
		IndicatorDistance.isShowingMap = show;

		LevelControl.instance.MapButton_Click (show);
	}

	public void ClimbNow(){

		// This handler plays no click sound and only raises CameraClimber's static flag.
		CameraClimber.climbNow = true;
	}

	public void More_Click(){
		PlaySound.Click.PlayButtonSound ();
		// Opens an external store page.
		Application.OpenURL ("https://store.example/apps/developer?id=sample-studio");
	}

	public void Share_Click(){
		// Only the click sound plays here.
		PlaySound.Click.PlayButtonSound ();
	}

	public void MenuStartButton_Click(){
		// Unlike the back button, this handler plays no click sound.
		MenuGUIManager.instance.MenuStartButton_Click ();
	}

	public void MenuBackButton_Click(){
		PlaySound.Click.PlayButtonSound ();
		MenuGUIManager.instance.MenuBackButton_Click ();
	}

	public void MapPlay_click(){
		PlaySound.Click.PlayButtonSound ();
		MenuGUIManager.instance.MapLoadLevel ();
	}

	public void MenuQuitYes_click(){
		PlaySound.Click.PlayButtonSound ();
		// Application.Quit has no effect in the editor.
		Application.Quit ();
	}

	public void MenuQuitNo_click(){
		PlaySound.Click.PlayButtonSound ();
		// Declining to quit reuses the back-button path.
		MenuGUIManager.instance.MenuBackButton_Click ();
	}

	public void MenuSettings_click(){
		PlaySound.Click.PlayButtonSound ();
		MenuGUIManager.instance.MenuSettingsButton_Click();
	}

	public void MenuSound_click(bool status){
		PlaySound.Click.PlayButtonSound ();
		MenuGUIManager.instance.MenuSound_click (status);
	}
	
	public void MenuMusic_click(bool status){
		PlaySound.Click.PlayButtonSound ();
		MenuGUIManager.instance.MenuMusic_click (status);
	}

}
