/*
 * Draws UP and DOWN buttons near the bottom left of the scaled GUI. They call upLevel and
 * downLevel on the GameControllerSinglePlayer that Start finds on this same GameObject.
 */
using UnityEngine;

public class ResetLevel : MonoBehaviour
{
    public GUISkin guiSkin;

    private float width = ScreenScale.originalWidth;
    private float height = ScreenScale.originalHeight;

    Quixo.Controller.GameControllerSinglePlayer ctrl;


    void Start()
    {
        ctrl = this.GetComponent<Quixo.Controller.GameControllerSinglePlayer>();
    }


    void OnGUI()
    {
        Matrix4x4 oldMatrix = GUI.matrix;
        // Rects are laid out in ScreenScale's original-resolution units; the old matrix is
        // restored afterwards.
        GUI.matrix = ScreenScale.guiMatrixOnScale();

        if (guiSkin)
        {
            GUI.skin = guiSkin;
        }

        if (GUI.Button(new Rect(0.025f * width, 0.9f * height, 0.1f * width, 0.075f * height), "UP"))
        {
            ctrl.upLevel();
        }
        if (GUI.Button(new Rect(0.185f * width, 0.9f * height, 0.1f * width, 0.075f * height), "DOWN"))
        {
            ctrl.downLevel();
        }

        GUI.matrix = oldMatrix;
    }
}
