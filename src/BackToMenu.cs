/*
 * Draws a Back button in the lower right of the scaled GUI that loads the MainMenu scene.
 */
using UnityEngine;

public class BackToMenu : MonoBehaviour {

	public GUISkin guiSkin;            
	private float width = ScreenScale.originalWidth;
	private float height = ScreenScale.originalHeight;
	
	void Start () {

	}
	void OnGUI() {
		Matrix4x4 guiMatrix = GUI.matrix;
		GUI.matrix = ScreenScale.guiMatrixOnScale();
		
		if (guiSkin)
			GUI.skin = guiSkin;

		if (GUI.Button(new Rect(0.875f*width,0.9f*height,0.1f*width,0.075f*height), "Back")) {
			Application.LoadLevel("MainMenu");
		}

		// Restores the matrix so later OnGUI code draws unscaled.
		GUI.matrix = guiMatrix;
	}	
}
