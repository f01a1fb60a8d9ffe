/*
 * Draws a two-point line through the LineRenderer found in Start, and clears it by moving both
 * points to the origin.
 */
using UnityEngine;

public class DrawerLine : MonoBehaviour {

	private LineRenderer lineRender;
	// Use this for initialization
	void Start () {
		lineRender = GetComponent<LineRenderer>();	
	}
	
	public void DrawLine(Vector3 init, Vector3 dest)
	{
		lineRender.SetPosition(0, init);
		lineRender.SetPosition(1, dest);
		lineRender.SetWidth(0.003f, 0.003f);
	}

	public void RemoveLine()
	{
		lineRender.SetPosition(0, Vector3.zero);
		lineRender.SetPosition(1, Vector3.zero);
	}
}
