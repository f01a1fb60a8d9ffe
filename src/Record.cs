/*
 * Shows the single-player record from the controller on the Main Camera. OnGUI works inside a
 * scaled GUI matrix. While a registered record exists, it draws a clickable medal icon. Clicking
 * the icon sets show, and on later frames a modal window then lists the record's date and level
 * until Ok clears show. The controller's RecordModalWindow flag follows whether the window is
 * open.
 */
using UnityEngine;

public class Record : MonoBehaviour
{
    public Texture2D recIcon, recWhiteMedal;
    private bool show;

    private float width = ScreenScale.originalWidth;
    private float height = ScreenScale.originalHeight;

    public GUISkin guiSkin;
    public GUISkin emptySkin;

    private string textFormat = "YOUR RECORD\nDate: {0}\nLevel: {1}";

    private Quixo.Controller.GameControllerSinglePlayer gc;

    void Start()
    {
        // Needs an object named Main Camera that carries the controller, because OnGUI uses gc
        // without checking it.
        gc = GameObject.Find("Main Camera").GetComponent<Quixo.Controller.GameControllerSinglePlayer>();
    }


    void OnGUI()
    {
        // The old matrix is put back at the end, so scaling doesn't leak into other GUI code.
        Matrix4x4 oldMatrix = GUI.matrix;
        GUI.matrix = ScreenScale.guiMatrixOnScale();

        if (guiSkin)
        {
            GUI.skin = guiSkin;
        }

        if (gc.SinglePlayerRecord != null)
        {
            if (show)
            {
                gc.RecordModalWindow = true;
                // Left edge 0.28 of the width, top 0.22 of the height, size 0.42 by 0.46.
                Rect pos = new Rect(0.5f * width - 0.22f * width, 0.5f * height - 0.28f * height,
                            0.42f * width, 0.46f * height);

                GUI.ModalWindow(0, pos, new GUI.WindowFunction(this.DoMyWindow),
                    string.Empty);
            }
            else
            {
                gc.RecordModalWindow = false;
                if (gc.SinglePlayerRecord.is_registered)
                {
                    // The width is divided by ScreenScale.aspectRatioOnScale while the height
                    // stays 90. The left edge moves back by half that width, so the icon stays
                    // centred near x 1048.
                    GUI.DrawTexture(new Rect(1048.0f - 45.0f/ScreenScale.aspectRatioOnScale(), 52.0f, 90.0f/ScreenScale.aspectRatioOnScale(), 90.0f), recIcon);

                    // A button with no text, drawn in emptySkin's button style over nearly the
                    // same rect, so the icon itself acts as the button.
                    if (GUI.Button(new Rect(1050.0f - 45.0f/ScreenScale.aspectRatioOnScale(), 52.0f, 90.0f/ScreenScale.aspectRatioOnScale(), 90.0f),
                        string.Empty, emptySkin.button))
                    {
                        show = true;
                        gc.RecordModalWindow = true;
                    }
                }
            }
        }

        GUI.matrix = oldMatrix;
    }


    // Make the contents of the window
    void DoMyWindow(int windowID)
    {
        GUI.DrawTexture(new Rect(0.06f * width, 0.11f * height, 0.1f * height/ScreenScale.aspectRatioOnScale(), 0.1f * height), recWhiteMedal);

        // Fills the date and level into textFormat through the PlayerTime and LevelMessages
        // helpers.
        string msg = string.Format(textFormat, Quixo.Model.PlayerTime.TimeToText(gc.SinglePlayerRecord.when),
            Quixo.Model.LevelMessages.getMsg(gc.SinglePlayerRecord.level));
        GUI.Label(new Rect(0.14f * width, 0.06f * height, 0.3f * width, 0.25f * height), msg);
        if (GUI.Button(new Rect(0.21f * width - 0.115f * width, 0.29f * height, 0.25f * width, 0.1f * height),
            "Ok"))
        {
            show = false;
        }
    }
}
