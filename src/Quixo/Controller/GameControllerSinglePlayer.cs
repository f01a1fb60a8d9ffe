using QGame.Const;
using QGame.Impl;
using Quixo.Model;
using ChartboostSDK;
using System.Threading;
using UnityEngine;


namespace Quixo.Controller {
	/// <summary>
	/// Game controller.
	/// </summary>
	public class GameControllerSinglePlayer : MonoBehaviour {
		/// <summary>
		/// Unity creates MonoBehaviours itself, so all setup happens in Start rather than here.
		/// </summary>
		public GameControllerSinglePlayer ()
		{
		}
		
		/// <summary>
		/// Pause lengths are in milliseconds; decMovePause subtracts Time.deltaTime * 1000 from
		/// movePause each frame.
		/// </summary>
		const int DEFAULT_PAUSE_MS				= 1;	
		const int LAYER_MOVE_PAUSE_MS			= 5000;
		const int GAME_FINISHED_MOVE_PAUSE_MS	= 6000;

		ControlState		state;

		Cube3dController	qController;
		CubeRotator			rotator; // Calculates cube rotations.

		Game				game;
		PlayerPosition		playerMovePos;
		
		/// <summary>
		/// Counts down in ms. While it is positive, Update moves the state machine on only on the
		/// frame it reaches exactly 0.
		/// </summary>
		float				movePause		= 0f; // less than 1 = no pause
		
		bool				wasMouseMoveInteraction;
		Vector3				mouseOffset			= Vector3.zero;

		int					fingersCount;		
		TouchPhase			previousToucPhase;
		
		Vector3				stoneA				= Vector3.zero;
		Vector3				stoneB				= Vector3.zero;

		// rotation velocity for inertia move
		Vector3				trackCubeVelocity	= Vector3.zero;
		Vector3				inertialCubeVelocity= Vector3.zero;
		/// <summary>
		/// Overwritten on each release by initInertialMove. This initial value matters only if an
		/// inertial move runs before any release.
		/// </summary>
		float inertiaDuration						= 0.5f;
		/// <summary>
		/// Scales peak release velocity into seconds of inertia. For example, 2000 px/s gives 0.2
		/// s.
		/// </summary>
		const float inertialMassConstant			= 0.0001f; // inertia object mass constant

		int 						winsCount;
		bool						isRecModal;
		bool						moveDisable;
		bool						isLevelChanged;
		PlayerDataStore				playerStore;
		PlayerRecord				lastRecord;
		Thread						secThread;

		/// <summary>
		/// A value of 0 means no release is being tracked. It is set to Time.time on release and
		/// cleared again when a finger touches down.
		/// </summary>
		float						timeTouchPhaseEnded;
		
		bool						isInterstitialTime;
		LevelAI						level;

		int							lastMoveLayer							= 1;

		/// <summary>
		/// Subscriptions made here are removed in OnDisable.
		/// </summary>
		void Start() {
			Chartboost.didFailToLoadInterstitial	+= didFailToLoadInterstitial;
			Chartboost.didDisplayInterstitial		+= didDisplayInterstitial;

			// playerStore must be assigned before SinglePlayerData is read further down, because
			// that property dereferences it.
			playerStore				= Singleton<Factory>.Instance.getDataStorage();
			this.lastRecord			= playerStore.getRecord();
			this.level				= (LevelAI)playerStore.Data.CurrentLevel;

			this.qController = new Cube3dController();
			qController.initGame("You", "Wizard");
	
			Quixo.View.InGameGuiSinglePlayer inGameGui	= GetComponent<Quixo.View.InGameGuiSinglePlayer>();
			inGameGui.qController						= this.qController;
			
			this.rotator							= new CubeRotator();
			this.game								= new Game();
		
			resetCubeActivity();
			this.winsCount							= SinglePlayerData.CurrentLevel;
			this.isRecModal							= false;
			
			resetMouseInteraction();
			this.previousToucPhase					= TouchPhase.Canceled;
			// INIT activates the first layer and immediately moves on to ROTATION_TO_LAYER.
			switchToControlState(ControlState.INIT);
		}
		
		void OnDisable() {
			Chartboost.didFailToLoadInterstitial	-= didFailToLoadInterstitial;
			Chartboost.didDisplayInterstitial		-= didDisplayInterstitial;
		}

		#region Control public events

		// Level up
		public void upLevel() {
			int level_num	= (int)level;	
			// Levels are kept between 1 and 5. A request at the bound changes nothing and keeps
			// the current state.
			if(level_num < 5) {
				// Makes initGameOnLayer hand the first move back to PLAYER_A once the rotation
				// finishes.
				isLevelChanged	= true;
				this.level		= (LevelAI)(++level_num);
				playerStore.savePlayerLevel(this.level);
				switchToControlState(ControlState.ROTATION_TO_LAYER);
			}
		}

		// Level down
		public void downLevel() {
			int level_num	= (int)level;	
			if (level_num > 1) {
				isLevelChanged 	= true;
				this.level		= (LevelAI)(--level_num);
				playerStore.savePlayerLevel(this.level);
				switchToControlState (ControlState.ROTATION_TO_LAYER);
			}
		}

		// Get level
		public LevelAI Level {
			get {return this.level;}
		}
		#endregion

		void Update () {
			// Update can run before Start has built the controller.
			if(qController == null) {
				return;
			}

			// A record dialog keeps input blocked. Once the flag is cleared, the next mouse-up
			// unblocks it.
			if (isRecModal) {moveDisable = true;}
			
			if (!moveDisable && Input.GetKeyDown(KeyCode.Escape)) {
				qController.removeGreenMark ();
				qController.removeRedMark ();
			}

			// A running layer rotation takes the whole frame. No touch or pause handling happens
			// until it finishes.
			if (isRotationToLayer()) {
				continueRotationToLayer();
				return;
			}
			
			// Only ending waiting time when move is disabled.
			if (moveDisable) {
				if (Input.GetMouseButtonUp(0)) {
					moveDisable = false;
				}
				return;
			}

			// Only the frame on which the pause expires advances the state. Input handling below
			// still runs on that frame.
			if (isMoveInProgress()) {
				continueWithMoveNextStep();
			}
			// Implementation of inertial moving for dragged control game when fingersCount=0
			// Without this implementation you can't see what is going on after finger released on screen.

			// Ready for inertial moving: Get the number of active touches for checking
			int previousFingersCount	= fingersCount;
			fingersCount				= getTouchFingersCount();
			// The number of active touches dropped to 0: start the inertial move.
			if(fingersCount == 0 && previousFingersCount > 0 && timeTouchPhaseEnded == 0.0f) {
				initInertialMove();
			}
			
			if(fingersCount == 0) {
				if(inertialCubeVelocity != Vector3.zero) {
					inertialMoveOfCenterObject(); // here is inertial move for single touch
				}
			}
			else {
				inertialCubeVelocity	= Vector3.zero;
				timeTouchPhaseEnded		= 0.0f;
			}
					
			// Lifting one of two fingers would leave a stale offset. The drag restarts from the
			// next frame instead of jumping.
			if (fingersCount == 1  // check if one touch then do the following code
			    && previousFingersCount > 1 // check if they are one touch happened
				) {
				resetMouseInteraction();
				this.previousToucPhase = Input.GetTouch(0).phase;
				return; // exit function for avoid wrong touch position detection and wrond offset setting
			}
			
			// Captures the two-finger reference points once, on the frame the second finger
			// arrives.
			if(fingersCount == 2 && previousFingersCount != 2) {
				setCubeRotationOffset();
			}
			
			if(Input.GetMouseButtonUp(0)) {
				// A press that rotated the cube is treated as a drag, not as a stone selection.
				if(wasMouseMoveInteraction == false) {
					updateCubeSelection();
				}
			}
			else if(Input.GetMouseButtonDown(0)) {
				this.wasMouseMoveInteraction = false;
				updateMousePositionOffset();
			}
			else if(Input.GetMouseButton(0)) {
				if(this.mouseOffset == Vector3.zero) {
					updateMousePositionOffset();
				}
				else if(fingersCount == 0) {
					updateCenterObjectPosition();
				}
				else if(fingersCount == 1) {
					// A one-finger drag rotates only while the touch phase matches the previous
					// frame's, which skips the frame a phase changes.
					if(Input.GetTouch(0).phase == previousToucPhase) {
						updateCenterObjectPosition();
					}
					this.previousToucPhase = Input.GetTouch(0).phase;
				}
				else if(fingersCount == 2) {
					updateCenterObjectRotationInXaxis();
					
				}
			}
		}

		#region Public function for handling game states
		public void resetGame() {
			this.winsCount							= 1;
			updatePlayerLevel(LevelAI.AI_BEGINNER);
			this.qController.initGame("You", "Wizard");
			switchToControlState(ControlState.INIT);
		}
		 
		public bool isGameWinner() {
			return this.game.IsPlayerWinner();
		}
		
		public bool isGameLooser() {
			return this.game.IsRobotWinner();
		}
		
		public bool isGameDeuce() {
			return this.game.IsDeuce();
		}
		
		public bool isGameFinished() {
			return this.game.IsGameOver();
		}

		public PlayerData SinglePlayerData {
			get{return playerStore.Data;}
		}
			
		public PlayerRecord SinglePlayerRecord {
			get{return lastRecord;}
		}
		
		public PlayerScore PlayScore {
			get{return playerStore.Data.Score;}
		}
		
		public bool RecordModalWindow {
			get {return this.isRecModal;}
			set {this.isRecModal = value;}
		}

		public bool PublishInterstitial {
			get {return this.isInterstitialTime;}
			set {this.isInterstitialTime = value;}
		}
		#endregion


		#region Private methods for parsing touch to I-cube interaction (mostly).

		/// <summary>
		/// Counts touches that are not Ended or Canceled, so a finger lifting this frame is already
		/// excluded.
		/// </summary>
		int getTouchFingersCount()
		{
			int fingerCount = 0;
			// getTouchFingersCount iterates through every touch at the screen and counts up every time they press.
			// getTouchFingersCount returns the amount of fingers that are pressing at the moment.
			foreach(Touch touch in Input.touches)
				{
				// This is to check that the finger isnt just touching the device, it actually has to start a press.
				if(touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
					{
					fingerCount++;
					}
				}
			// return the amount of fingers
			return fingerCount;
		}
		
		void updateMousePositionOffset() { // Set mouse offset on touch down.
			mouseOffset = Input.mousePosition;
		}
		
		/// <summary>
		/// Movement must exceed the calculateDistanceFromScreen(3) threshold on either axis from
		/// the press point before any rotation or drag flag applies.
		/// </summary>
		void updateCenterObjectPosition() { // Rotate cube when interaction finger(s).

			
			Transform cubeTransform = qController.get3dCubeTransform();
			if(cubeTransform != null) {
				Vector3 objRotationRes = cubeTransform.eulerAngles;
				// Rotation vector on circle.

				if(Mathf.Abs(mouseOffset.y - Input.mousePosition.y) > CubeRotator.calculateDistanceFromScreen(3) || Mathf.Abs(mouseOffset.x - Input.mousePosition.x) > CubeRotator.calculateDistanceFromScreen(3)) { 
						
					this.wasMouseMoveInteraction = true;
					
					// With no touches, the keyboard or axis input drives the rotation, scaled by 5
					// degrees per second of axis value.
					if (Input.touchCount==0){
						
						if (Input.GetAxis("Horizontal")!=0) {
							objRotationRes.z = Input.GetAxis("Horizontal")*5f*Time.deltaTime; 
							qController.get3dCubeTransform().Rotate(Vector3.down, objRotationRes.z, Space.World);
							
						} 
						if (Input.GetAxis("Vertical")!=0) {
							objRotationRes.y = Input.GetAxis("Vertical")*5f*Time.deltaTime; 
							qController.get3dCubeTransform().Rotate(Vector3.right, objRotationRes.y, Space.World);	
							
						}
						
						
					} else {
						
						// Cleared every frame, so only the last frame's motion feeds the inertia
						// started on release.
						trackCubeVelocity	= Vector3.zero;
						
						// A zero touch deltaTime would make the velocity division below invalid.
						if(Input.GetTouch(0).deltaTime>0f) {
							if(Input.GetTouch(0).phase == TouchPhase.Stationary || Input.GetTouch(0).phase == TouchPhase.Moved) {
								objRotationRes.z = Input.GetTouch(0).deltaPosition.x * 20f * Time.deltaTime / ScreenScale.DPIOnScale();
								qController.get3dCubeTransform().Rotate(Vector3.down, objRotationRes.z, Space.World);
								
								objRotationRes.y = Input.GetTouch(0).deltaPosition.y * 20f * Time.deltaTime / ScreenScale.DPIOnScale();
								qController.get3dCubeTransform().Rotate(Vector3.right, objRotationRes.y, Space.World);	
								
								// Small jitters (delta * 4 under the threshold) leave that
								// velocity axis at 0, so no inertia follows.
								if (Mathf.Abs(Input.GetTouch(0).deltaPosition.x*4f)>CubeRotator.calculateDistanceFromScreen(2)) {
									trackCubeVelocity.x	= Input.GetTouch(0).deltaPosition.x / Input.GetTouch(0).deltaTime;
								}
								if (Mathf.Abs(Input.GetTouch(0).deltaPosition.y*4f)>CubeRotator.calculateDistanceFromScreen(2)) {
									trackCubeVelocity.y	= Input.GetTouch(0).deltaPosition.y / Input.GetTouch(0).deltaTime;
								}
							}
						}
					}
				}
			}
			
		}

		/// <summary>
		/// Takes the first two touches that are not Ended or Canceled, in Input.touches order.
		/// Returns false when fewer than two exist or the cube transform is null.
		/// </summary>
		bool bindTwoTouchPoints(out Vector2 firstTouchPoint, out Vector2 secondTouchPoint) {
			firstTouchPoint										= Vector2.zero;
			secondTouchPoint									= Vector2.zero;
			
			Transform cubeTransform								= qController.get3dCubeTransform();
			if(cubeTransform == null) {
				return false;
			}
	
			bool isFirstTouchPointUpdated						= false;
			bool isSecondTouchPointUpdated						= false;
			
			foreach(Touch touch in Input.touches) {
				if(!isFirstTouchPointUpdated) {
					if(touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled) {
						firstTouchPoint               				= touch.position;
						isFirstTouchPointUpdated = true;
					}
					continue;
				}

				if(touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled) {
					secondTouchPoint          						= touch.position;
					isSecondTouchPointUpdated = true;
					break;
				}
			}
			
			return isFirstTouchPointUpdated && isSecondTouchPointUpdated;
		}
		
		void setCubeRotationOffset() { // Set OffSet for rotating the cube
			Vector2 firstTouchPoint								= Vector2.zero;
			Vector2 secondTouchPoint							= Vector2.zero;
			
			// If two points cannot be bound, the rotator keeps its previous offsets.
			if(bindTwoTouchPoints(out firstTouchPoint, out secondTouchPoint)) {
				rotator.resetToinitalState();					// Reset previous 
				rotator.setPointOffsets(firstTouchPoint, secondTouchPoint); // Adjust offset according to current point
			}
		}

		/// <summary>
		/// Despite the method name, the rotation is about the world forward axis, driven by the
		/// angle between the two touch points.
		/// </summary>
		void updateCenterObjectRotationInXaxis() { // Rotate cube in XAxis when two touch finger(s) happend.
			
			Vector2 firstTouchPoint								= Vector2.zero;
			Vector2 secondTouchPoint							= Vector2.zero;
			trackCubeVelocity									= Vector3.zero;
			
			if(bindTwoTouchPoints(out firstTouchPoint, out secondTouchPoint)) {
				
				float angle										= this.rotator.getAngle(firstTouchPoint, secondTouchPoint);
				if(angle != 0.0f && Time.deltaTime > 0f) {
					this.wasMouseMoveInteraction				= true;
					float objRotationRes						= angle * 29.97f * Time.deltaTime;
					qController.get3dCubeTransform().Rotate(Vector3.forward, objRotationRes, Space.World);
					
					// For inertial rotation move if angle is visible
					if(Mathf.Abs(angle) > 1) {
						trackCubeVelocity.z						= angle / Time.deltaTime;
					}
				}
			}
		}
		
		void initInertialMove() { // Initialize inertial move
			this.inertialCubeVelocity	= trackCubeVelocity;
			float maxVelocity			= 0.0f;
			// Duration follows the largest velocity component. If all are 0, the duration is 0,
			// but no inertial move runs then because callers check for a nonzero velocity.
			if(Mathf.Abs(this.inertialCubeVelocity.x) > maxVelocity) { maxVelocity = Mathf.Abs(this.inertialCubeVelocity.x); }
			if(Mathf.Abs(this.inertialCubeVelocity.y) > maxVelocity) { maxVelocity = Mathf.Abs(this.inertialCubeVelocity.y); }
			if(Mathf.Abs(this.inertialCubeVelocity.z) > maxVelocity) { maxVelocity = Mathf.Abs(this.inertialCubeVelocity.z); }
			
			this.inertiaDuration		= inertialMassConstant * maxVelocity;
			trackCubeVelocity			= Vector3.zero;
			timeTouchPhaseEnded			= Time.time;
		}
		
		void inertialMoveOfCenterObject() { // Realize inertial move
			
			Transform cubeTransform		= qController.get3dCubeTransform();
			if(cubeTransform == null) {
				return;
			}

			if(inertialCubeVelocity != Vector3.zero) { // if(inertial move is activated).
				this.wasMouseMoveInteraction						= true; // Moving started
				
				// Vector3.Lerp clamps t to [0,1]. The velocity eases linearly to zero over
				// inertiaDuration seconds and stays zero after that.
				float timeDiff										= (Time.time - timeTouchPhaseEnded) / inertiaDuration;
				Vector3	interMoveStatus								= Vector3.Lerp(inertialCubeVelocity,Vector3.zero, timeDiff);
				
				if(interMoveStatus.x != 0.0f) {
					// Multiplying by deltaTime twice makes the rotation depend on frame time
					// squared, not linearly.
					float objRotationRes = interMoveStatus.x * 10 * Time.deltaTime * Time.deltaTime / ScreenScale.DPIOnScale();
					qController.get3dCubeTransform().Rotate(Vector3.down, objRotationRes, Space.World);
				}
				if(interMoveStatus.y != 0.0f) {
					float objRotationRes = interMoveStatus.y * 10 * Time.deltaTime * Time.deltaTime / ScreenScale.DPIOnScale();
					qController.get3dCubeTransform().Rotate(Vector3.right, objRotationRes, Space.World);
				}
				if(interMoveStatus.z != 0.0f) {
					float z	= interMoveStatus.z * 29.97f * Time.deltaTime * Time.deltaTime;
					qController.get3dCubeTransform().Rotate(Vector3.forward, z, Space.World);
				}
				
				// Clearing the velocity ends the inertia. The Update check then stops calling this
				// method.
				if(timeDiff >= 1.0) {
					inertialCubeVelocity									= Vector3.zero;
				}
			}
		}
		
		void resetMouseInteraction() { // Reset Mouse Interaction
			mouseOffset = Vector3.zero;
		}

		#endregion

		#region Privat methods for manipulation with game cubes logic.
		
		// Update Cube selection (Face 1 - selection logic)
		void updateCubeSelection() {
			
			PlayCubePosition playerPos = this.checkSelectedCube();
			if(playerPos != null) {
				Vector3 airCubePos	= LayerTransformer.calculateStonePosition(playerPos);
				// The selection goes ahead only when isCubby returns false for that stone
				// position.
				if(this.qController.isCubby(airCubePos) == false) {
					selectLayerCube(playerPos);	
				}
			}
		}
		
		/// <summary>
		/// Returns null when the ray hits nothing, hits an object not tagged "cubeCollider", or
		/// hits a corner stone.
		/// </summary>
		PlayCubePosition checkSelectedCube() { // Check position of our cubes.
			Ray ray								= Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;	
			if(Physics.Raycast(ray, out hit)) {
				GameObject go					= hit.collider.gameObject;
				if(go.tag == "cubeCollider") {
					Stone stone					= go.GetComponent<Stone>();
					PlayCubePosition playerPos	= LayerTransformer.calculatePlayCubePosition(stone.stonePosition);
					Vector3 airCubePos			= LayerTransformer.calculateStonePosition(playerPos);

					if(!Factory.isCornerStonePos((int)airCubePos.x, (int)airCubePos.y, (int)airCubePos.z)) {
						return playerPos;
					}
				}
			}
			return null;
		}
		
		void selectLayerCube(PlayCubePosition	playerPos) {
			// Clicks outside the player's selection phase are ignored.
			if (state == ControlState.PLAYER_MOVE_SELECT) {
				this.playerMovePos	= new PlayerPosition(playerPos.layer, playerPos.row, playerPos.column, game.Player);
					switchToControlState(ControlState.PLAYER_MOVE);
	
			}
		}
		
		void resetCubeActivity() { // Cube moving reset
			this.playerMovePos						= null; // When find cube set playerMovePos
			
			movePause 								= 0.0f; // reset interactionstate
		}
		// Game manipulation according to selected cube position.
		void initGameOnLayer() { // Initializtion of active faces on each rotation
			resetCubeActivity();		// initialize eviosly selected cube to null position
			qController.removeCubbies(); // Remove current cube in air position for initialize map of faces.
			qController.removeGreenMark(); // Remove previous selected cube position mark.
			qController.removeRedMark(); // Remove previous AI selected cube position mark.
			// Join blocks the main thread until a pending robot computation ends. game must not be
			// re-initialised while the worker still uses it.
			if(secThread != null) { // A robot move still computed for the old game ends before the game is set up again.
				secThread.Join();
			}
			secThread = null;
			
			// After a level change, the new game always starts with PLAYER_A.
			if (isLevelChanged) {
				if(qController.getCurrentPlayer().playerId != QGame.Const.PlayerId.PLAYER_A) {
					qController.switchPlayer (); // Change previous player for play cube in selected face.
				}
			}
			
			game.InitGame((QGame.Const.LevelAI)SinglePlayerData.CurrentLevel, qController.getCurrentPlayer().playerId);
			isLevelChanged=false;
		}
		
		void continuePlay() { // Changed content of cube faces on rotation to active face.
			
			// Decides the next phase from whichever side the game says moves next.
			if(game.NextOnStep() == game.Player) { 
				switchToControlState(ControlState.PLAYER_MOVE_SELECT); // Player change to move and required to select active % corner % empty stone.
			} else {
				switchToControlState(ControlState.ROBOT_MOVE_PAUSE); // AI = robot start move
			}
		}
		
		void finishPlay() { // Finish game
			switchToControlState(ControlState.FINISHED_GAME);
		}
		
		// Update score nave of Game win/lost
		void updateScore() {
			PlayerScore score	= this.PlayScore;
			if(game.IsPlayerWinner()) {
				score.Win++;
			}
			else if(game.IsRobotWinner()) {
				score.Lost++;
			}
			playerStore.saveScore(score);
			
			// When the series ends, the scene change abandons this controller mid-state.
			if(score.isGameFinished()) { // if the score series is finished then return main menu
				Application.LoadLevel("MainMenu");
			}
		}
		#endregion

		#region Privat methods for manipulation with cubby objects.
		
		void activateFirstLayer() { // Start component at upper Layer
			// Cleared so the same-layer test in playerMove and robotMove does not use stones from
			// the previous cube.
			stoneA		= Vector3.zero;
			stoneB	 	= Vector3.zero;
			
			qController.resetActiveLayer();
			qController.initInitalLayer(); 
			qController.removeCubbies(); // Remove existed cubby objects.
			switchToControlState(ControlState.ROTATION_TO_LAYER); // Initialize whole cube
		}
		
		void rotateToLayer() { // Rotate face for % per = 25 @ 360 see ROTATION_PER constant in Cube3dController
			qController.rotateToActiveLayer();
		}
		
		void continueRotationToLayer() { // Continue cube rotation for upper view
			qController.continueRotToActiveLayer();
		}
		
		void addPlayerStone(PlayerPosition playerPos) { // Add cubby object to cube face.
			Vector3		stonePos = LayerTransformer.calculateStonePosition (new PlayCubePosition(playerPos.Row, playerPos.Col, playerPos.Layer));
			qController.addCubby(qController.getCurrentPlayer().playerId, stonePos);
		}
		
		void updateWinnerStones() {
			PlayerPositions winnerPoz = game.GetWinnerPositions ();
			for (int i=0; i<winnerPoz.Count; ++i) {
				PlayerPosition p = winnerPoz.PosAt(i);
				Vector3		stonePos = LayerTransformer.calculateStonePosition (new PlayCubePosition(p.Row, p.Col, p.Layer));

				qController.removeCubby(stonePos);
				
				PlayerId winner = p.Mark;
				switch(p.Mark) {
				case PlayerId.PLAYER_A:
					winner = PlayerId.PLAYER_A_WINNER;
					break;
				case PlayerId.PLAYER_B:
					winner = PlayerId.PLAYER_B_WINNER;
					break;
				}
				
				qController.addCubby (winner, stonePos);
			}
		}
		#endregion

		#region Privat methods for manipulation with states (mostly cube-games or players moves).
		void playerMove() { // Implementation of action for Player selected stone in active face
			qController.removeRedMark();
			// stoneA is kept for the same-layer test after the robot's next move.
			stoneA							= LayerTransformer.calculateStonePosition (new PlayCubePosition(playerMovePos.Row, playerMovePos.Col, playerMovePos.Layer));
			qController.createGreenMark (stoneA); // Create Green Marker on selected stone for identification of Player stone
			game.PlayWithPosition (playerMovePos); // Logic
			
			// On a win, the winning positions are repainted as winner stones instead of adding the
			// played stone.
			if(game.IsPlayerWinner()) {
				updateWinnerStones();
			} else {
				// addPlayerStone uses the controller's current player, so it must run before
				// switchPlayer below.
				addPlayerStone (playerMovePos); 
			}
			
			// Implementation of events after Player selected stone in active view. 
			int	selectedLayer				= playerMovePos.Layer + 1; //Player select stone on layer.
			this.lastMoveLayer						= selectedLayer;
			bool isCornerEdge				= PlayerPosition.IsEdge(playerMovePos.Row, playerMovePos.Col);
			resetCubeActivity(); // Reset Activity 
			qController.switchPlayer(); // Switch Player AI
			
			int stoneLayer					= selectedLayer;
			if(qController.getInitalLayer() != selectedLayer){
				// Rotation is skipped only when the move is on the current layer. It is also
				// skipped for an edge stone whose layer, shared with the other side's last stone,
				// is the current one. Any other case rotates first and picks the next phase when
				// the rotation ends.
				if(!isCornerEdge || !LayerTransformer.areStonesOnSameLayer(stoneA, stoneB, out stoneLayer) || qController.getInitalLayer() != (stoneLayer + 1)){
					qController.rotateToStoneLayer(selectedLayer);
					switchToControlState(ControlState.ROTATION_TO_STONE);
					return;
				}					
			}
			
			if(game.IsGameOver()) {
				switchToControlState(ControlState.FINISHED_CUBE_PAUSE);
			} else {
				switchToControlState(ControlState.ROBOT_MOVE_PAUSE);
			}
		}
		
		void robotMovePause() { // Pause before AI selet's a stone (method make AI move) idea for Hint moving idea.
			// The robot computes on a worker thread. The 1 ms pause lets decMovePause keep
			// extending while the thread is alive.
			secThread					= new Thread(game.RobotMove);
			secThread.Start();
			setDefaultPause();
		}
		
		void robotMove() { // Implementation of action for AI selected stone in active face
			// The pause normally ends only after the thread stops, but Join still guarantees the
			// step result is ready before it is read.
			if(secThread != null) {
				secThread.Join();
			}
			secThread					= null;
				
			PlayerPosition p			= game.GetRobotStep();
			qController.removeGreenMark();
			// stoneB pairs with the player's stoneA for the same-layer test.
			stoneB						= LayerTransformer.calculateStonePosition (new PlayCubePosition(p.Row, p.Col, p.Layer));
			qController.createRedMark (stoneB);
			game.PlayWithPosition (p);
			
			if(game.IsRobotWinner()) {
				updateWinnerStones();
			} else {
				addPlayerStone (p);
			}
			
			// Implementation of events after AI selected stone in active view. 
			int	selectedLayer			= p.Layer + 1; //AI select stone on layer.
			this.lastMoveLayer					= selectedLayer;
			bool isCornerEdge			= PlayerPosition.IsEdge(p.Row, p.Col);
			resetCubeActivity();	// Restart Move Activity
			qController.switchPlayer(); // Switch Player from AI to Player
			
			int stoneLayer				= selectedLayer;
			if(qController.getInitalLayer() != selectedLayer){
				if(!isCornerEdge || !LayerTransformer.areStonesOnSameLayer(stoneA, stoneB, out stoneLayer) || qController.getInitalLayer() != (stoneLayer + 1)){
					qController.rotateToStoneLayer(selectedLayer);
					switchToControlState(ControlState.ROTATION_TO_STONE);
					return;
				} 					
			}
			
			if(game.IsGameOver()) {
				switchToControlState(ControlState.FINISHED_CUBE_PAUSE);
			} else {
				switchToControlState(ControlState.PLAYER_MOVE_SELECT);
			}
		}
		#endregion

		#region Privat managerial methods move for cube 
		void continueWithMoveNextStep() { // manage change of state for example continue with AI to select stone in active face
			// Runs only on the frame a pause expires. States not listed here do not advance on a
			// timer.
			switch(this.state) { // if this state = robot move pause, than it was change to robot move | ... etc.
				case ControlState.ROBOT_MOVE_PAUSE: {
					switchToControlState(ControlState.ROBOT_MOVE);
					return;
				}
				// After the end-of-cube pause, the rotation to the layer leads to initGameOnLayer,
				// which starts the next game.
				case ControlState.FINISHED_CUBE_PAUSE: {
					switchToControlState(ControlState.ROTATION_TO_LAYER);
					return;
				}
				case ControlState.RESET_GAME:
				case ControlState.FINISHED_GAME: {
					switchToControlState(ControlState.INIT);
					return;
				}	
			}
		}
		
		void gameResetMovePause() { 
			setDefaultPause();
		}

		void gameMovePause() { 
			setGameMovePause();
		}

		void layerMovePause() { 
			setLayerMovePause();
		}
		
		void continueWithNextLayer() { // Continue rotation 
			this.initGameOnLayer();
			this.continuePlay();
		}
		
		void setDefaultPause() { // Apply a default pause (1 ms, allow AI s computing time)
			this.movePause = DEFAULT_PAUSE_MS;
		}

		void setLayerMovePause() { // Apply a default pause (Wait 5000 ms before cube face changed)
			this.movePause = LAYER_MOVE_PAUSE_MS;
		}

		void setGameMovePause() { // Apply a default pause (Wait 6000 ms after the game finished)
			this.movePause = GAME_FINISHED_MOVE_PAUSE_MS;
		}

			
		void setCustomPause(int wait_ms) {
			this.movePause 						= wait_ms;
		}
		
		float decMovePause() { // decreasing move pause.
			this.movePause 						-= Time.deltaTime*1000;
			// A live robot thread holds the pause at 1 ms, so isMoveInProgress cannot fire before
			// the result exists. Otherwise the pause clamps to 0 and fires once.
			if(movePause < 0) {
				// If AI is allready thinking or making move (thread is up and running), then is wait in move until it finished it's action. Otherwise Freeze's!
				if(secThread != null && secThread.IsAlive) {
					this.movePause				= DEFAULT_PAUSE_MS;
				}
				else {
					this.movePause				= 0.0f;
				}
			}
			return this.movePause;
		}
		
		bool isMoveInProgress() {
			// True only on the frame movePause is clamped from a positive value to exactly 0.
			return movePause > 0 ? decMovePause() == 0 : false;
		}

		#endregion
		
		#region Privat check rotation and winner methods. 
		/// <summary>
		/// Returns true while a rotation is still running so Update skips the rest of the frame. A
		/// finished rotation moves the state on and returns false.
		/// </summary>
		bool isRotationToLayer() { // If cube rotation was done
			if(state == ControlState.ROTATION_TO_LAYER) {
				if(qController.isRotationToLayerFinished() == true) {
					continueWithNextLayer();
				} else {
					return true;
				}
			}
			
			// If stone rotation was done
			if(state == ControlState.ROTATION_TO_STONE) {
				if(qController.isRotationToLayerFinished() == true) {
					if(game.IsGameOver()) {
						switchToControlState(ControlState.FINISHED_CUBE_PAUSE);
					}
					else if(qController.getCurrentPlayer().playerId == QGame.Const.PlayerId.PLAYER_A) {
						switchToControlState(ControlState.PLAYER_MOVE_SELECT);
					}
					else {
						switchToControlState(ControlState.ROBOT_MOVE_PAUSE);
					}
				} else {
					return true;	
				}
			}
			
			return false;
		}
		
		void announceWinner() {
			// winsCount mirrors the level. A record is saved only for a win at a level above the
			// stored RecordLevel, so level 5 can be recorded once.
			this.winsCount = (int)level; // Win Count
			if (isGameWinner () && (winsCount>=1 && winsCount<=5) && winsCount>SinglePlayerData.RecordLevel) // if AI=5, count=1
			{
				makeRecord(level);
			}
		}
		
		void makeRecord(QGame.Const.LevelAI recLev) {
			lastRecord = new PlayerRecord();
			lastRecord.setNewRecord(recLev);
			playerStore.saveRecord(lastRecord);
		}
		
		void updatePlayerLevel(LevelAI plLev) {
			this.level = plLev;
			playerStore.savePlayerLevel(plLev);
		}
		
		/// <summary>
		/// Returns true for any Valid value other than the three listed, and publishApp then shows
		/// no interstitial.
		/// </summary>
		bool isDonePayment() {
			string plValid	= playerStore.Data.Valid;
			if(plValid != "1/1/2000" && plValid != "1/2/2000" && plValid != "1/10/2000") {
				return true;
			}
			return false;
		}
		
		void publishApp() {		// Interstitial ads if is needed.

			if(isDonePayment()) { return; }
			
			this.isInterstitialTime		= true;
		}
		
		#endregion
		
		#region Methods for implementation ADS Interstitial.
		/// <summary>
		/// Another interstitial is cached after each display and each load failure, so one is ready
		/// for the next request.
		/// </summary>
		void didDisplayInterstitial(CBLocation location) {
			// Cache another interstitial
			Chartboost.cacheInterstitial(CBLocation.Default);
		}
		
		void didFailToLoadInterstitial(CBLocation location, CBImpressionError error) {
			Chartboost.cacheInterstitial(CBLocation.Default);
		}
		
		void didDismissInterstitial(CBLocation location) {
		}

		void didCloseInterstitial(CBLocation location) {
		}
		
		void didClickInterstitial(CBLocation location) {
		}
		
		void didCacheInterstitial(CBLocation location) {
		}
		#endregion
		
		
		#region State machine for managing each state.
		// INIT - Init game with default beginners level (download model),
		// RESET_GAME - Reset Game,
		// PLAYER_MOVE_SELECT - Implement players selection logic (in selected face)
		// PLAYER_MOVE - Cube move on player select (in selected face)
		// ROBOT_MOVE_PAUSE - Pause while the robot computes its move
		// ROBOT_MOVE - Robot move if players move is down.
		// FINISHED_CUBE - Finish cube move
		// FINISHED_CUBE_PAUSE - Game logic pause, if game is done unwraped (Pause for unwraping game cube logic)
		// ROTATION_TO_LAYER - Implementation of cube rotation
		// ROTATION_TO_STONE - Implementation of cube rotaton if cube rotation is needed for moving (in face).
		// FINISHED_GAME - Game logic is finished
		// IDLE - Disactivated game.
		private void switchToControlState(ControlState next) { // Change game state
			// The state is stored before its handler runs. Handlers may switch again recursively,
			// so the final state is the last one set.
			this.state = next;
			switch(this.state) {
				case ControlState.INIT:
					this.activateFirstLayer();		// Switch control state to default
					break;
				case ControlState.RESET_GAME:			// Reset game
					this.gameResetMovePause();
					break;
				case ControlState.PLAYER_MOVE_SELECT:	// Player identification in selected face and find the right cube to move.
					this.resetCubeActivity();
					break;
				case ControlState.PLAYER_MOVE:			// Player implementation of cube move action.
					this.playerMove();
					break;
				case ControlState.ROBOT_MOVE_PAUSE:		// AI module pause
					this.robotMovePause();		
					break;
				case ControlState.ROBOT_MOVE:			// AI module move.
					this.robotMove();
					break;
				case ControlState.FINISHED_CUBE:		// Player success.
					// Chains straight into INIT in the same call, so FINISHED_CUBE is never
					// observed afterwards.
					this.switchToControlState(ControlState.INIT);
					break;
			    case ControlState.FINISHED_CUBE_PAUSE:	// After game was success, then start pause and write winner results & wait while wofing save results.
					// Score and record are saved before the 5000 ms pause. updateScore may load
					// the main menu before the pause is set.
					this.updateScore();		// Show winner and loser in the game.
					this.announceWinner();  // manage new record and level up button state
					this.layerMovePause();
					break;
				case ControlState.ROTATION_TO_LAYER:	// Start rotation in face, select stone in cube face, if players turn is allowing
					this.rotateToLayer();
					break;
				case ControlState.ROTATION_TO_STONE:	// Continue rotation if coditions are same.
					//nothing to do
					break;
				case ControlState.FINISHED_GAME:		// Finish game.
					this.gameMovePause();
					break;
				case ControlState.IDLE:					// nothing to do		
					break;
			}
		}
		#endregion
	}
}
