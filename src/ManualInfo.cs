using System.Collections.Generic;
using Quixo.Model;
using UnityEngine;

/// <summary>
/// Game manual screen drawn in OnGUI in reference coordinates: the first text, the three example
/// images of winning stones, then the last text, in a scroll view. Back comes from BackToMenu.
/// </summary>
public class ManualInfo : MonoBehaviour {

    public GUISkin guiSkin;

    private List<string> manualTexts;
    private List<Texture2D> manualImages;
    private Vector2 scrollPosition = Vector2.zero;

    private float width = ScreenScale.originalWidth;
    private float height = ScreenScale.originalHeight;

    void Start () {
        manualTexts = new ManualDescription().getManualTexts();
        manualImages = Singleton<Factory>.Instance.getImagesForManual();
    }

    void OnGUI() {
        Matrix4x4 oldMatrix = GUI.matrix;
        GUI.matrix = ScreenScale.guiMatrixOnScale();

        if (guiSkin) {
            GUI.skin = guiSkin;
        }

        GUIStyle labelStyle = GUI.skin.GetStyle("label");
        float textWidth = 0.9f * width;
        float firstHeight = labelStyle.CalcHeight(new GUIContent(manualTexts[0]), textWidth);
        float lastHeight = labelStyle.CalcHeight(new GUIContent(manualTexts[1]), textWidth);
        // Images are square on screen, so their width is divided by the aspect ratio.
        float imageSize = 0.25f * height;
        float imageTop = firstHeight + 10;
        float lastTop = imageTop + imageSize + 20;

        scrollPosition = GUI.BeginScrollView(new Rect(0.025f * width, 0.025f * height, 0.95f * width, 0.85f * height),
            scrollPosition, new Rect(0, 0, textWidth, lastTop + lastHeight));

        GUI.Label(new Rect(0, 0, textWidth, firstHeight), manualTexts[0]);
        for (int i = 0; i < manualImages.Count; i++)
        {
            GUI.DrawTexture(new Rect((i * (imageSize + 40)) / ScreenScale.aspectRatioOnScale(), imageTop,
                imageSize / ScreenScale.aspectRatioOnScale(), imageSize), manualImages[i]);
        }
        GUI.Label(new Rect(0, lastTop, textWidth, lastHeight), manualTexts[1]);

        GUI.EndScrollView();

        GUI.matrix = oldMatrix;
    }
}
