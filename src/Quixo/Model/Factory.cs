/*
 * Acts as the shared source of game objects and game-wide values. Its constructor loads every
 * prefab and the manual images once from Resources, and the create methods clone those prefabs
 * under a given parent. Grid cells of the 5x5x5 cube pass through stoneToWorldPosition and are
 * applied as local positions, so the clones follow the parent's rotation. createStone wraps each
 * clone in a Stone component that carries its grid position, and player stone names get a prefix
 * that Cube3dController reads back to find the owner. It also holds a random source for tokens
 * that hide a small counter in the last digit of token/7, along with the angle table, the player
 * data store and a one-way main-menu fade flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AppPromotion;
using QGame.Const;

namespace Quixo.Model {
    public class Factory : Singleton<Factory>
	{
		private const float version = 1.0f;
		/// <summary>
		/// These prefixes start player stone names; winner stones reuse them, and ownership checks
		/// match them with Contains.
		/// </summary>
		public const string CUBBY_PLAYER_ONE = "cubby_one_";
		public const string CUBBY_PLAYER_TWO = "cubby_two_";

		/// <summary>
		/// Upper limits for the counters read back from tokens; a decoded value above its limit
		/// reads as 0.
		/// </summary>
		public const int LAPS_FOR_INTERSTITIAL = 1;
		public const int LAPS_FOR_VIDEO = 5;

		public const int MAX_DISCOUNTS = 2;


		private GameObject playerOneStone;
		private GameObject playerTwoStone;
		private GameObject playerOneWinningStone;
		private GameObject playerTwoWinningStone;
		private GameObject stoneCollider;
		private GameObject stoneMarkBase;
		private GameObject stoneMark;
		private GameObject blankMark;
		private GameObject cubeMatrix;
		private GameObject disableMark;
		private GameObject shiftMark;
		private List<Texture2D> manualTextures;
		private PlayerDataStore playerStore;
		private CompanyAppPromotion ourAppPromotion;
		
		/// <summary>
		/// Starts true and can only be turned off, through deactivateFadeInToMainMenu.
		/// </summary>
		private bool fadeInMainMenuScene = true;
		
		/// <summary>
		/// The cell pitch is size plus margin, 1.4 units, on a grid of xCount by yCount by zCount
		/// cells.
		/// </summary>
		private const float stoneSize = 1.0f;
		private const float stoneMargin = 0.4f;
		private const int xCount = 5;
		private const int yCount = 5;
		private const int zCount = 5;

		/// <summary>
		/// One Random shared by every token method.
		/// </summary>
		private static System.Random rand = new System.Random();

	    /// <summary>
	    /// Resources.Load returns null for a missing path, which only shows up later when that
	    /// prefab is instantiated.
	    /// </summary>
	    public Factory () {
			stoneMarkBase = (GameObject)Resources.Load("IXSAVEX/Prefabs/MarkBaseCubbyPrefab");
	        stoneMark = (GameObject)Resources.Load("IXSAVEX/Prefabs/MarkCubbyPrefab");
	        blankMark = (GameObject)Resources.Load("IXSAVEX/Prefabs/BlankMarkPrefab");
	        disableMark = (GameObject)Resources.Load("IXSAVEX/Prefabs/DisableMark");
	        shiftMark = (GameObject)Resources.Load("IXSAVEX/Prefabs/ShiftMark");
			playerOneStone = (GameObject)Resources.Load("IXSAVEX/Prefabs/Cubby8Prefab");
			playerTwoStone = (GameObject)Resources.Load("IXSAVEX/Prefabs/Cubby4Prefab");
			playerOneWinningStone = (GameObject)Resources.Load("IXSAVEX/Prefabs/Cubby8WinPrefab");
			playerTwoWinningStone = (GameObject)Resources.Load("IXSAVEX/Prefabs/Cubby4WinPrefab");
			cubeMatrix = (GameObject)Resources.Load("IXSAVEX/Prefabs/CubeMatrix");
			stoneCollider = (GameObject)Resources.Load("IXSAVEX/Prefabs/CubbyColliderPrefab");
			playerStore = new PlayerDataStore();
			ourAppPromotion = new CompanyAppPromotion();
			
			loadManualTextures();
		}

		public bool getFadeInToMainMenu() {
			return fadeInMainMenuScene;
		}
		
		public void deactivateFadeInToMainMenu() {
			fadeInMainMenuScene = false;
		}
	
		public Vector3 stoneToWorldPosition(Vector3 gridPosition) {
			// Centers the grid on the origin: with a pitch of 1.4 and 5 cells the first cell sits
			// at -2.8, so x values 0, 2 and 4 map to -2.8, 0 and 2.8.
			float stoneDimension = stoneMargin + stoneSize;
			float initX = (-(stoneDimension * (xCount - 1)) / 2)  + stoneDimension * gridPosition.x ;
			float initY = (-(stoneDimension * (yCount - 1)) / 2)  + stoneDimension * gridPosition.y ;	
			float initZ = (-(stoneDimension * (zCount - 1)) / 2)  + stoneDimension * gridPosition.z ;
			return new Vector3(initX, initY, initZ);
		} 

		public float VersionInfo
		{
			get {
				return version;
			}
		}	
		
	public GameObject createGameCube(GameObject parent) {
		GameObject matrix3dCubeObject = (GameObject)Object.Instantiate(cubeMatrix, new Vector3(0, 0, 0), Quaternion.identity);
		matrix3dCubeObject.transform.parent = parent.transform;
		// Moves the parent rather than the clone, so the cube and everything under the parent are
		// placed together.
		matrix3dCubeObject.transform.parent.position = new Vector3(-0.5f, 1.2f, 4);
		return matrix3dCubeObject;
	}
		
		public Stone createMarkBaseStone(GameObject parent, Stone collider) {
			GameObject colliderGameObject = collider.stone;
			// The mark is attached to the collider object and copies its world position and
			// rotation, so it follows that collider.
			GameObject clone = (GameObject)Object.Instantiate(stoneMarkBase, colliderGameObject.transform.position, Quaternion.identity);
			clone.transform.parent = colliderGameObject.transform;
			clone.transform.position = colliderGameObject.transform.position;
			clone.transform.rotation = colliderGameObject.transform.rotation;
			return createStone(clone, collider.stonePosition);	
		}
		
		public Stone createMarkBaseStone(GameObject parent, Vector3 stonePosition) {
			Vector3 worldPosition = stoneToWorldPosition(stonePosition);
			GameObject clone = (GameObject)Object.Instantiate(stoneMarkBase, worldPosition, Quaternion.identity);
			clone.transform.parent = parent.transform;
			// After parenting, the grid value becomes the local position and the rotation is
			// reset, so the clone sits on its cell in the parent's frame whatever pose the parent
			// has.
			clone.transform.localPosition = worldPosition;
			clone.transform.localRotation = Quaternion.identity;
			return createStone(clone, stonePosition);	
		}
		
		public Stone createMarkStone(GameObject parent, Vector3 stonePosition) {
			Vector3 worldPosition = stoneToWorldPosition(stonePosition);
			GameObject clone = (GameObject)Object.Instantiate(stoneMark, worldPosition, Quaternion.identity);
			clone.transform.parent = parent.transform;
			clone.transform.localPosition = worldPosition;
			clone.transform.localRotation = Quaternion.identity;
			return createStone(clone, stonePosition);	
		}
		
		public Stone createBlankMark(GameObject parent, Vector3 markPosition) {
			Vector3 worldPosition = stoneToWorldPosition(markPosition);
			GameObject clone = (GameObject)Object.Instantiate(blankMark, worldPosition, Quaternion.identity);
			clone.transform.parent = parent.transform;
			clone.transform.localPosition = worldPosition;
			clone.transform.localRotation = Quaternion.identity;
			return createStone(clone, markPosition);	
		}
		
		public GameObject createDisableMark(GameObject parent, Vector3 markPosition, Vector3 markRotation) {
			Vector3 worldPosition = stoneToWorldPosition(markPosition);
			GameObject clone = (GameObject)Object.Instantiate(disableMark, worldPosition, Quaternion.identity);
			clone.transform.parent = parent.transform;
			clone.transform.localPosition = worldPosition;
			var locRotation = Quaternion.identity;
			// Euler angles in degrees from the caller set the local rotation; this method and
			// createShiftMark return the bare GameObject without a Stone.
			locRotation.eulerAngles = markRotation;
			clone.transform.localRotation = locRotation;
			return clone;	
		}
		
		public GameObject createShiftMark(GameObject parent, Vector3 markPosition, Vector3 markRotation) {
			Vector3 worldPosition = stoneToWorldPosition(markPosition);
			GameObject clone = (GameObject)Object.Instantiate(shiftMark, worldPosition, Quaternion.identity);
			clone.transform.parent = parent.transform;
			clone.transform.localPosition = worldPosition;
			var locRotation = Quaternion.identity;
			locRotation.eulerAngles = markRotation;
			clone.transform.localRotation = locRotation;
			return clone;	
		}
		
		public Stone createPlayerOneStone(GameObject parent, Vector3 stonePosition) {
			Vector3 worldPosition = stoneToWorldPosition(stonePosition);
			GameObject clone = (GameObject)Object.Instantiate(playerOneStone, worldPosition, Quaternion.identity);
			// The name is the prefix followed by the grid vector's text; only the prefix is read
			// back.
			clone.name = Factory.CUBBY_PLAYER_ONE + stonePosition.ToString();
			clone.transform.parent = parent.transform;
			clone.transform.localPosition = worldPosition;
			clone.transform.localRotation = Quaternion.identity;
			return createStone(clone, stonePosition);	
		}
		
		public Stone createPlayerTwoStone(GameObject parent, Vector3 stonePosition) {
			Vector3 worldPosition = stoneToWorldPosition(stonePosition);
			GameObject clone = (GameObject)Object.Instantiate(playerTwoStone, worldPosition, Quaternion.identity);
			clone.name = Factory.CUBBY_PLAYER_TWO + stonePosition.ToString();
			clone.transform.parent = parent.transform;
			clone.transform.localPosition = worldPosition;
			clone.transform.localRotation = Quaternion.identity;
			return createStone(clone, stonePosition);	
		}
		
		public Stone createPlayerOneWinnerStone(GameObject parent, Vector3 stonePosition) {
			Vector3 worldPosition = stoneToWorldPosition(stonePosition);
			GameObject clone = (GameObject)Object.Instantiate(playerOneWinningStone, worldPosition, Quaternion.identity);
			// Uses the same prefix as the plain player-one stone, so a winner stone still reads as
			// PLAYER_A.
			clone.name = Factory.CUBBY_PLAYER_ONE + stonePosition.ToString();
			clone.transform.parent = parent.transform;
			clone.transform.localPosition = worldPosition;
			clone.transform.localRotation = Quaternion.identity;
			return createStone(clone, stonePosition);	
		}
		
		public Stone createPlayerTwoWinnerStone(GameObject parent, Vector3 stonePosition) {
			Vector3 worldPosition = stoneToWorldPosition(stonePosition);
			GameObject clone = (GameObject)Object.Instantiate(playerTwoWinningStone, worldPosition, Quaternion.identity);
			clone.name = Factory.CUBBY_PLAYER_TWO + stonePosition.ToString();
			clone.transform.parent = parent.transform;
			clone.transform.localPosition = worldPosition;
			clone.transform.localRotation = Quaternion.identity;
			return createStone(clone, stonePosition);	
		}

		public ArrayList createStonesColliders(GameObject parent) {
			ArrayList stonesList = new ArrayList();
			for (int x = 0; x < xCount; x++ ) {
				for(int y = 0; y < yCount; y++) {
					for(int z = 0; z < zCount; z++) {
						Vector3 worldPosition = stoneToWorldPosition(new Vector3(x, y, z));
						// Only cells on the outer shell get a collider: 125 cells minus the 27
						// inner ones leaves 98.
						if (x == 0 || x == xCount - 1 || y == 0 || y == yCount - 1 || z == 0 || z == zCount - 1) {
							// Instantiated at the grid value in world space and parented
							// afterwards, so here the local position depends on the parent's pose
							// at this moment.
							GameObject clone = (GameObject)Object.Instantiate(stoneCollider, worldPosition, Quaternion.identity);
							clone.transform.parent = parent.transform;
							stonesList.Add(createStone(clone, new Vector3(x, y, z)));	
						}
					}
				}
			}
			return stonesList;
		}

		public static bool isCornerStonePos(int x,int y, int z) {
			// True only for the 8 cells where x and y are both at an edge and z is 0 or 4.
			return ((z == 0 || z == zCount - 1) && ((x == 0 && y == 0) || (x == 0 && y == yCount - 1) || (x == xCount - 1 && y == 0) || (x == xCount - 1 && y == yCount - 1)));			
		}

		public Stone createStone(GameObject go, Vector3 position) {
			// Adds a Stone to the clone and hands it the object and grid position, which
			// Cube3dController later reads as stone and stonePosition.
			Stone  stone = go.AddComponent<Stone>();
			stone.apply(go, position);
			return stone;
		}
	
		public Player createPlayer(string playerName, PlayerId playerType) {
			return new Player() {playerId = playerType, playerName = playerName};
		}
		
		public Vector3[] createCube3dPositions() {
			// 24 Euler angle sets, which Cube3dController reads four per layer across six layers.
			return new Vector3[24] { 
				new Vector3() {x = 20, y = 0, z = 33},
				new Vector3() {x = 31, y = 5, z = 294},
				new Vector3() {x = 31, y = 0, z = 204},
				new Vector3() {x = 31, y = 0, z = 116},
				new Vector3() {x = 290, y = 68, z = 297},
				new Vector3() {x = 25, y = 82, z = 272},
				new Vector3() {x = 60, y = 260, z = 87},
				new Vector3() {x = 328, y = 266, z = 88},
				new Vector3() {x = 0, y = 168, z = 87},
				new Vector3() {x = 5, y = 195, z = 286},
				
				new Vector3() {x = 3, y = 195, z = 18},
				new Vector3() {x = 5, y = 193, z = 110},
				new Vector3() {x = 275, y = 0, z = 176},
				new Vector3() {x = 0, y = 85, z = 88},
				new Vector3() {x = 87, y = 310, z = 311},
				new Vector3() {x = 0, y = 271, z = 269},
				new Vector3() {x = 62, y = 284, z = 3},
				new Vector3() {x = 301, y = 266, z = 12},
				new Vector3() {x = 338, y = 98, z = 181},
				new Vector3() {x = 70, y = 108, z = 192},
				
				new Vector3() {x = 0, y = 95, z = 25},
				new Vector3() {x = 27, y = 101, z = 23},
				new Vector3() {x = 55, y = 239, z = 139},
				new Vector3() {x = 334, y = 283, z = 158},
			};
		}

		public int getPlayToken() {
			// rand.Next(64000) gives 0 to 63999, so the token ranges from 1 to 64000.
			return 1 + rand.Next(64000);
		}

		public int get3rdPartyPromotionToken(int limit) {		
			// The token is (limit + 10k) * 7 with k from 1 to 200; for limit 3 and k 5 it is 371.
			return (limit + 10 * (1 + rand.Next(200))) * 7;
		}

		public int get3rdPartyInterstitialPromotionCounterFromToken(int token)
		{
			// Reverses the encoding: 371 / 7 = 53 and 53 % 10 = 3, the limit's last digit. Because
			// 3 is above LAPS_FOR_INTERSTITIAL, it reads as 0. A negative token gives a negative
			// remainder, which also reads as 0.
			int value = (token / 7) % 10;
			if(value <0 || value > Factory.LAPS_FOR_INTERSTITIAL)
			{
				value = 0;
			}
			return value;
		}

		public int get3rdPartyDuelPromotionCounterFromToken(int token)
		{
			// Same decoding, capped at LAPS_FOR_VIDEO, so token 371 gives 3 here.
			int value = (token / 7) % 10;
			if(value <0 || value > Factory.LAPS_FOR_VIDEO)
			{
				value = 0;
			}
			return value;
		}
	
		public int getDiscountDataToken(int limit) {
			// Uses the same encoding as the promotion tokens, and getDiscountCounterFromToken
			// reads it back.
			return get3rdPartyPromotionToken(limit);
		}

		public int getDiscountCounterFromToken(int token)
		{
			// Values from 0 to MAX_DISCOUNTS pass, so a token made with limit 4 reads as 0.
			int value = (token / 7) % 10;
			if(value <0 || value > Factory.MAX_DISCOUNTS)
			{
				value = 0;
			}
			return value;
		}

		public PlayerDataStore getDataStorage(){
			return playerStore;
		}
		
		public CompanyAppPromotion CompanyPromotion{
			get{
				return ourAppPromotion;
			}	
		}
		
		public List<Texture2D> getImagesForManual() {
			return manualTextures;
		}
	
		private void loadManualTextures() {
			// Three images are added in a fixed order, and a missing one is added as null.
			manualTextures = new List<Texture2D>();
			
			manualTextures.Add(Resources.Load<Texture2D>("IXSAVEX/ManualImages/manImg_1"));
			
			manualTextures.Add(Resources.Load<Texture2D>("IXSAVEX/ManualImages/manImg_2"));
			
			manualTextures.Add(Resources.Load<Texture2D>("IXSAVEX/ManualImages/manImg_3"));
			
		}
	}   
} //end namespace
