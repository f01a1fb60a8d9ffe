/*
 * Turns a two-finger twist into one signed angle around a screen-space center. Each getAngle call
 * compares both touches, taken relative to the center, with the points saved on the last call,
 * then saves the new ones. A 3-degree dead zone at the start of a gesture holds the result at
 * zero, and resetToinitalState rearms it.
 */
using UnityEngine;

namespace Quixo.Model
{
	internal class CubeRotator
	{
		private const int MIN_DIST_2_TOUCHES_MM = 18;
		
		private Vector2 center;
		private float minTwoTouchesDistance;
		private float rangeAngle = 120;
		private Vector2 firstPointOffset = Vector2.zero;
		private Vector2 secondPointOffset = Vector2.zero;
		private bool initalState = true;
		
		public CubeRotator () {		
			center = new Vector2(Screen.width / 2, Screen.height / 2);
			// 18 mm in pixels, about 113.4 at the 160 DPI fallback.
			minTwoTouchesDistance = CubeRotator.calculateDistanceFromScreen(MIN_DIST_2_TOUCHES_MM);
		}

		public void resetToinitalState() {
			initalState = true;
		}
	
		public void changeRotationCenter(Vector2 centr)	{		
			this.center = centr;
		}

		public float getAngle(Vector2 firstTouchPoint, Vector2 secondTouchPoint) {
			#region empty
			// With no previous sample yet, this call stores the points and returns 0.
			if (firstPointOffset == Vector2.zero || secondPointOffset == Vector2.zero) {
				setPointOffsets(firstTouchPoint, secondTouchPoint);
				return 0;
			} 
			#endregion
			Vector2 firstPoint =  setPointWithCenterBase(firstTouchPoint);
			Vector2 secondPoint = setPointWithCenterBase(secondTouchPoint);

			float angleDistance = getAngleBetweenPoints(firstPoint, firstPointOffset, true);
			float angleDistance2 = getAngleBetweenPoints(secondPoint, secondPointOffset, true);

			// The offsets stay fixed while in the dead zone, so slow drift adds up until one
			// finger passes 3 degrees.
			if (initalState && Mathf.Abs(angleDistance) < 3 && Mathf.Abs(angleDistance2) < 3) {
				return 0;
			} else {
				initalState = false;
			}

			setPointOffsets(firstTouchPoint, secondTouchPoint);
			
			// Touches within 2 mm of the center are ignored.
			if (firstPoint.magnitude < CubeRotator.calculateDistanceFromScreen(2) || secondPoint.magnitude < CubeRotator.calculateDistanceFromScreen(2)) {
				return 0;
			}
			
			if (!checkMinimalDistance(firstPoint, secondPoint)) {
				return 0;
			}
			// If both angles share a sign, or only one finger is past 1.5 degrees, the larger move
			// is returned: -2 and -5 give -5, 0.5 and -4 give -4, but 2 and -3 give 0.
			if (Mathf.Sign(angleDistance) == Mathf.Sign(angleDistance2) ||
				(Mathf.Abs(angleDistance) < 1.5f && Mathf.Abs(angleDistance2)>1.5f) ||
				(Mathf.Abs(angleDistance) > 1.5f && Mathf.Abs(angleDistance2)<1.5f)) {
				return Mathf.Abs(angleDistance) >= Mathf.Abs(angleDistance2) ? angleDistance : angleDistance2;
			} else {	
				return 0;
			}

		}
	
	public void setPointOffsets(Vector2 firstPoint, Vector2 secondPoint) {
			this.firstPointOffset = setPointWithCenterBase(firstPoint);	
			this.secondPointOffset = setPointWithCenterBase(secondPoint);
		}
		
		public float getDistanceBetweenTouchPoints(Vector2 firstTouchPoint, Vector2 secondTouchPoint) {
			
			return (firstTouchPoint - secondTouchPoint).magnitude;
		}
		
		public bool checkMinimalDistance(Vector2 firstTouchPoint, Vector2 secondTouchPoint) {
			return getDistanceBetweenTouchPoints(firstTouchPoint, secondTouchPoint) > minTwoTouchesDistance;
		}
		
		#region privatePart
		
		
		private Vector2 setPointWithCenterBase(Vector2 point) {
			return point - center;
		}

		private float getAngleBetweenPoints(Vector2 pointA, Vector2 pointB, bool signed = false) {

		if(signed)
		{
	    	float angle = Vector2.Angle( pointA, pointB ); 
	    	// A current point of (0,100) against a previous point of (100,0) gives a cross z of
	    	// -10000 and so +90, which makes counterclockwise motion positive.
	    	if( Vector3.Cross(pointA, pointB).z > 0 ) {
			    angle *= -1f; 
			}
			return angle;
		} else {	
		 	return Vector2.Angle( pointA, pointB );
		}
		}

	
		
		public static float calculateDistanceFromScreen(int distance_mm) {
			float distance = 0;
			float dpi = Screen.dpi;
			// Screen.dpi is 0 when unknown, and 160 DPI is assumed then.
			if(dpi > 0) {
				distance = dpi * distance_mm/25.4f; 
			} else {
				distance = 160 * distance_mm/25.4f; 
			}
			return distance;
		}
		#endregion
	}
}
