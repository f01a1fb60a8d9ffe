using UnityEngine;

/// <summary>
/// Reference resolution every OnGUI lays out in, and the factors that map it to the real screen.
/// </summary>
public static class ScreenScale
{
	public const float originalWidth = 1280f;
	public const float originalHeight = 800f;

	/// <summary>
	/// GUI matrix that scales reference units to Screen.width x Screen.height.
	/// </summary>
	public static Matrix4x4 guiMatrixOnScale()
	{
		Vector3 scale = new Vector3(Screen.width / originalWidth, Screen.height / originalHeight, 1f);
		return Matrix4x4.TRS(Vector3.zero, Quaternion.identity, scale);
	}

	/// <summary>
	/// X scale over y scale; widths divided by it keep squares square on screen.
	/// </summary>
	public static float aspectRatioOnScale()
	{
		Matrix4x4 scale = guiMatrixOnScale();
		return scale.m00 / scale.m11;
	}

	/// <summary>
	/// Screen density against 160 dpi, or 1 where the dpi is unknown.
	/// </summary>
	public static float DPIOnScale()
	{
		return (Screen.dpi > 0f) ? Screen.dpi / 160f : 1f;
	}
}
