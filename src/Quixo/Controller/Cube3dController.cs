/*
 * Tracks one game on the 3D cube: the two players and whose turn it is, the placed player stones
 * found by grid position, a single green mark and a single red mark, the surface colliders, and an
 * active layer from 1 to 6. The constructor builds the colliders, the cube model and the 24-entry
 * angle table under the object tagged Player. initGame must run before any turn call because it
 * creates the players. A rotation is started by a rotateTo call that sets a target, advanced by
 * continueRotToActiveLayer each frame, and ended when isRotationToLayerFinished reports arrival.
 */
using UnityEngine;
using System.Collections;
using Quixo.Model;
using QGame.Const;

namespace Quixo.Controller
{
	public class Cube3dController
	{
			public const int MAX_LAYER = 6;
			public GameObject baseCubeObject;
			public GameObject cubeObject;

			private Player playerOne;
			private Player playerTwo;
			private Player currentPlayer;
			private Stone greenMark;
			private Stone redMark;
			private ArrayList colliderList = new ArrayList();
			/// <summary>
			/// Lookups match the exact grid position and take the first hit.
			/// </summary>
			private ArrayList cubbyList = new ArrayList();
			private int activeLayer;
			private Vector3[] cube3dAnglePositions;
			private int initalLayer;

			private Vector3 v3Inital = Vector3.zero;
			private Vector3 v3Current = Vector3.zero;
			private Vector3 v3To = Vector3.zero;

		    /// <summary>
		    /// Set by a rotateTo call and cleared once isRotationToLayerFinished sees the cube
		    /// within 4 degrees of the target.
		    /// </summary>
		    private bool rotateToStone = false;
		    private Quaternion targetRotation;		

			public Cube3dController () {
			// Must come first, because the Factory calls below parent their objects under this
			// object.
			baseCubeObject = GameObject.FindWithTag("Player");
			colliderList = Factory.Instance.createStonesColliders(baseCubeObject);
			cubeObject = Factory.Instance.createGameCube(baseCubeObject);
			cube3dAnglePositions = Factory.Instance.createCube3dPositions();
			v3Inital = Vector3.zero;
			v3Current = Vector3.zero;
			v3To = Vector3.zero;
			rotateToStone = false;
				initalLayer = 1;
	}
			
		public void initGame(string playerOneName, string playerTwoName) {
			currentPlayer =  playerOne = Factory.Instance.createPlayer(playerOneName, PlayerId.PLAYER_A);
			playerTwo = Factory.Instance.createPlayer(playerTwoName, PlayerId.PLAYER_B);
			resetActiveLayer();
		}

		public GameObject getCubeObject() {
			return cubeObject;
		}

		public Player getCurrentPlayer() {
			return currentPlayer;
		}	
		
		public void initInitalLayer() {
			initalLayer = 1;
		}
		
		public int getInitalLayer() {
			return initalLayer;
		}

		public void switchPlayer() {
			// Throws if initGame has not run, since currentPlayer is still null.
			currentPlayer = currentPlayer.playerId == PlayerId.PLAYER_A ? playerTwo : playerOne;
		}

		public void addCubby(PlayerId playerId, Vector3 position) {
			Stone stone = null;
			// Winner stones share the player name prefixes, so getCubbyPlayerId reports them as
			// PLAYER_A or PLAYER_B; any other id adds nothing.
			switch (playerId) {
			case PlayerId.PLAYER_A :
				stone = Factory.Instance.createPlayerOneStone(baseCubeObject, position);
				break;
			case PlayerId.PLAYER_B :
				stone = Factory.Instance.createPlayerTwoStone(baseCubeObject, position);
				break;
			case PlayerId.PLAYER_A_WINNER :
				stone = Factory.Instance.createPlayerOneWinnerStone(baseCubeObject, position);
				break;
			case PlayerId.PLAYER_B_WINNER :
				stone = Factory.Instance.createPlayerTwoWinnerStone(baseCubeObject, position);
				break;
			}
			if (stone != null) {
				cubbyList.Add(stone);
			}
		}

		public void addCubbyToCurrentPlayer(Vector3 position) {
			addCubby(currentPlayer.playerId, position);
		}

		public void removeCubby(Vector3 position) {
			// Returning right after Remove keeps the enumerator from reading the changed list,
			// which would throw.
			foreach (Stone collider in cubbyList) {
				if (collider.stonePosition.Equals(position)) {
					Object.Destroy(collider.stone);
					cubbyList.Remove(collider);
					return;
				} 
			}
		}

		public void removeCubbies() {
			foreach (Stone collider in cubbyList) {
				Object.Destroy(collider.stone);
			}
			cubbyList.Clear();
		}

		public bool isCubby(Vector3 position) {
			foreach (Stone collider in cubbyList) {
				if (collider.stonePosition.Equals(position)) {
					return true;
				} 
			}
			return false;
		}

		public PlayerId getCubbyPlayerId(Vector3 position) {
			foreach (Stone collider in cubbyList) {
				if (collider.stonePosition.Equals(position)) {
					if (collider.stone.name.Contains(Factory.CUBBY_PLAYER_ONE)) {
						return PlayerId.PLAYER_A;
					} 
					if (collider.stone.name.Contains(Factory.CUBBY_PLAYER_TWO)) {
						return PlayerId.PLAYER_B;
					}
					return PlayerId.PLAYER_NONE;
				} 
			}
			return PlayerId.PLAYER_NONE;
		}

		public void createGreenMark(Vector3 position) {
			// Only one green mark exists at a time.
			removeGreenMark();
			greenMark = Factory.Instance.createMarkBaseStone(baseCubeObject, position);
		}

		public void removeGreenMark() {
			if (greenMark != null) {
				Object.Destroy(greenMark.stone);
				greenMark = null;
			}
		}
		
		public void createRedMark(Vector3 position) {
			removeRedMark();
			redMark = Factory.Instance.createMarkStone(baseCubeObject, position);
		}
		
		public void removeRedMark() {
			if (redMark != null) {
				Object.Destroy(redMark.stone);
				redMark = null;
			}
		}

		public void removeColliders() {
			foreach (Stone stone in colliderList) {
				Object.Destroy(stone.stone);
			}
			colliderList.Clear();
		}

		public void resetActiveLayer() {
			activeLayer = 1;
		}

		public int getActiveLayer() {
			return activeLayer;
		}

		public void switchToNextLayer() {
			// Once MAX_LAYER is reached the layer stays there, so it remains within 1 to 6.
			if (!isActiveLastLayer()) {
				activeLayer++;
			}
		}

		public bool isActiveLastLayer() {
			return activeLayer == MAX_LAYER;
		}	
		
	public Vector3 getLayerAngles(int layer) {
		#region empty
		// Past the 24 entries the rotation is zero; layer must be at least 1 because it is used as
		// layer-1.
		if (layer > 24) {
			return new Vector3(0, 0, 0);				
		}
		#endregion
		return cube3dAnglePositions[layer-1];
	}
	
	public Transform get3dCubeTransform(){
		return baseCubeObject.transform;		
	}

	public bool isRotationToLayerFinished() {
		#region empty
		if(!isInitedRotationToLayer()) {
			return false;
		}
		#endregion
		float tempAngle = Quaternion.Angle(get3dCubeTransform().rotation, targetRotation);
		if (Mathf.Abs(tempAngle) <= 4) {
			rotateToStone = false;
		    return true;
		}
      	return false;
	}

	public void rotateToActiveLayer() {
		initRotationToActiveLayer();
	}

	public void rotateToStoneLayer(int layerNo) {
		initalLayer = layerNo;
		initRotationToLayer(layerNo);		
	}
	
	public void continueRotToActiveLayer() {			
			// The interpolation factor is frame time times 2.5, about 0.04 at 60 fps, so each call
			// closes about 4% of the remaining angle and the motion slows near the end; the flag
			// is not checked here.
			get3dCubeTransform().rotation = Quaternion.Slerp(get3dCubeTransform().rotation, targetRotation, Time.deltaTime * 2.5f);
	}


	#region private part
	private bool isInitedRotationToLayer(){
		return rotateToStone;
	}

	private void initRotationToActiveLayer() {
		// Targets the first table entry, whatever activeLayer is.
		targetRotation = Quaternion.Euler(getLayerAngles(1));
		rotateToStone = true;
	}

	private void initRotationToLayer(int layerNo) {
		targetRotation = getMinimRotation(layerNo);
		rotateToStone = true;
	}

	private Quaternion getMinimRotation(int layerNo) {
		float angleMinim = 360;
		Quaternion minimQuaternion,targetQuaternion;
 		minimQuaternion = get3dCubeTransform().rotation;
		for(int i=0;i<4;i++){
			// Layer n covers entries 4(n-1)+1 to 4n, so layer 2 tries entries 5 to 8. angleMinim
			// starts above any Quaternion.Angle result, so the nearest of the four wins and the
			// cube turns the shortest way.
			targetQuaternion = Quaternion.Euler(getLayerAngles((layerNo-1)*4 + i +1));	
			float angleDistance = Quaternion.Angle(get3dCubeTransform().rotation, targetQuaternion);		
			if (Mathf.Abs(angleDistance) < angleMinim) {
				minimQuaternion = targetQuaternion;
				angleMinim = angleDistance;
			}
		}		
		return minimQuaternion;
	}
	#endregion
			}

}
