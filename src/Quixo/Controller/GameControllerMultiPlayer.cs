/*
 * Runs a networked two-player duel of a stone-placing game on a 3D cube in Unity. It signs the
 * player in and handles rooms, invitations and peer messages through the Prime31 Play Game
 * Services wrappers, and OnGUI draws the menu, waiting, start and in-game screens chosen by
 * showMenu, betweenDuels and showStartMatch. Peer messages are UTF-8 text "type|command|param"
 * that executeTextCommand dispatches to handlers; the game start and the rival's moves are passed
 * through flags that Update consumes on the next frame before it handles dragging, two-finger
 * rotation, inertia and stone selection. Game progress is a state machine in switchToControlState:
 * some states run work as soon as they are entered, while layer rotations and movePause countdowns
 * are polled every frame. Each local move is applied to the model, drawn and sent to the peer, and
 * each received move is applied the same way by oppositePlayerMove.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using Quixo.Model;
using Quixo.View;
using QGame.Impl;
using QGame.Const;

namespace Quixo.Controller
{

  public class GameControllerMultiPlayer : MonoBehaviour
  {

    /// <summary>
    /// Pause lengths are in milliseconds; decMovePause subtracts Time.deltaTime * 1000 each frame,
    /// so LAYER_MOVE_PAUSE_MS holds the next step back for about five seconds of play time.
    /// </summary>
    private const int MOVE_PAUSE_MS = 600;
    private const int DEFAULT_PAUSE_MS = 1;
    private const int LAYER_MOVE_PAUSE_MS = 5 * 1000;
    private const int GAME_FINISHED_MOVE_PAUSE_MS = 6 * 1000;
    private const string leaderboardId = "YOUR_LEADERBOARD_ID";
    
    /// <summary>
    /// Caps the in-game invitation notifications: invitationReceived counts a new one only while
    /// notificationDoneCnt is below this value, and playerHasBeenNotified raises
    /// notificationDoneCnt no higher than it.
    /// </summary>
    private const int MAX_NOTIFICATIONS =  5;
    
    /// <summary>
    /// Converts the peak release speed into the inertia duration in seconds: a fastest axis of 2000
    /// pixels per second coasts for 0.2 s.
    /// </summary>
    private const float inertialMassConstant =  0.0001f;

    /// <summary>
    /// Current step of the move and layer state machine; change it only through
    /// switchToControlState, because entering INIT, PLAYER_MOVE, FINISHED_CUBE_PAUSE,
    /// ROTATION_TO_LAYER or FINISHED_GAME runs work immediately.
    /// </summary>
    private ControlState state = ControlState.IDLE;

    private Cube3dController qController = null;
    private CubeRotator rotator = null;
    private GameMultiPlayer game = null;
    private PlayerPosition playerMovePos = null;
    private PlayerScore score = null;
    /// <summary>
    /// Remaining pause in milliseconds; zero means no pending step, and any positive value is
    /// counted down by isMoveInProgress.
    /// </summary>
    private float movePause = 0;
    
    /// <summary>
    /// Set once a press turns into a drag, a rotation or coasting, so that the following button
    /// release does not also select a stone.
    /// </summary>
    private bool wasMouseMoveInteraction = false;
    /// <summary>
    /// Screen position captured at press time; Vector3.zero means no reference yet, and the next
    /// held frame captures one before any drag is applied.
    /// </summary>
    private Vector3 mouseOffset = new Vector3(0, 0, 0);

    /// <summary>
    /// Active touches seen on the previous frame; Update compares it with the current count to
    /// detect releases and finger-count changes.
    /// </summary>
    private int fingersCount = 0;
    private TouchPhase previousToucPhase ;

    public GUISkin guiSkin;
    private bool authenticationInProgress = false;
  
    private bool runGame = false;
    private bool showMenu = true;
    private bool showStartMatch = false;
    private bool betweenDuels = false;
    private bool moveDisable = false;
    private bool showErrorPopUp = false;
    public bool showChat = false;
    
    public Chat chat;
    
    /// <summary>
    /// Zero until Start Duel is pressed, then holds myToken; drawing the menu resets it to zero, so
    /// each new duel sends a fresh token.
    /// </summary>
    private int startToken = 0;
    
    private string homePlayerId = String.Empty;
    public string homePlayerName = "You";
    public string secondPlayerId = String.Empty;
    public string secondPlayerName = "Rival";
    
    private string strBetweenDuels = "Connecting to duel ...";
    private string errorMsg = String.Empty;

    private Vector3 stoneA = Vector3.zero;
    private Vector3 stoneB = Vector3.zero;

    private float width = ScreenScale.originalWidth;
    private float height = ScreenScale.originalHeight;
    
    /// <summary>
    /// Starts true and becomes false only in P2PConnected; room and peer disconnect callbacks set
    /// it back.
    /// </summary>
    private bool oppositePlayerDisconnected = true;
    
    /// <summary>
    /// Static so the count survives the scene reload in DeactivateGame; invitationReceived and
    /// invitationRemoved keep it between 0 and 999.
    /// </summary>
    private static int invitationsCnt = 0;
    private int invitationNotificationCnt = 0;
    private int notificationDoneCnt = 0;
    /// <summary>
    /// This player's start token from Factory, compared with the peer's token in the start
    /// handshake.
    /// </summary>
    private int myToken = 1;

    /// <summary>
    /// Set by message handlers and cleared by Update, which then starts the game or applies the
    /// rival's move from the frame loop.
    /// </summary>
    private bool go_me_to_play = false;
    private bool go_opposite_to_play = false;
    private bool go_opposite_to_move = false;
    private PlayerPosition oppositeNextPos = null;

    private PlayerDataStore playerStore;
    
    /// <summary>
    /// Time.time of the last touch release, or 0 while no release is recorded since the last touch;
    /// Update starts inertia only while it is 0.
    /// </summary>
    private float timeTouchPhaseEnded = 0f;
    private Vector3 trackCubeVelocity = Vector3.zero;
    private Vector3 inertialCubeVelocity = Vector3.zero;
    private float inertiaDuration = 0.5f;

    private string statusStr = String.Empty;

    // Use this for initialization
    void Start()
    {

      // A player who is not signed in gets a silent sign-in attempt and the "Authenticating Player
      // ..." label until either auth callback clears the flag; one already signed in has name and
      // id read at once.
      if (!Prime31.PlayGameServices.isSignedIn())
      {
        authenticationInProgress = true;
        Prime31.PlayGameServices.attemptSilentAuthentication();
      }
      else
      {
        playerAuthenticated(String.Empty);
      }

      // These subscriptions pair one for one with the removals in OnDisable, which DeactivateGame
      // also calls before reloading the scene.
      Prime31.GPGManager.authenticationSucceededEvent += playerAuthenticated;
      Prime31.GPGManager.authenticationFailedEvent += playerAuthenticationFailed;
      Prime31.GPGManager.loadCurrentPlayerLeaderboardScoreSucceededEvent += scoresForPlayerIdLoaded;
      Prime31.GPGManager.loadCurrentPlayerLeaderboardScoreFailedEvent += loadCurrentPlayerLeaderboardScoreFailed;

      Prime31.GPGMultiplayerManager.onInvitationReceivedEvent += invitationReceived;
      Prime31.GPGMultiplayerManager.onInvitationRemovedEvent += invitationRemoved;
      Prime31.GPGMultiplayerManager.onInvitationInboxCompletedEvent += invitationInboxCompleted;
      Prime31.GPGMultiplayerManager.onInvitePlayersCompletedEvent += invitePlayersCompleted;
      Prime31.GPGMultiplayerManager.onP2PConnectedEvent += P2PConnected;
      Prime31.GPGMultiplayerManager.onP2PDisconnectedEvent += P2PDisconnected;
      Prime31.GPGMultiplayerManager.onPeerDeclinedEvent += peerDeclined;
      Prime31.GPGMultiplayerManager.onPeerDisconnectedEvent += peerDisconnected;
      Prime31.GPGMultiplayerManager.onRoomConnectedEvent += roomConnected;
      Prime31.GPGMultiplayerManager.onDisconnectedFromRoomEvent += playerDisconnectedFromRoom;
      Prime31.GPGMultiplayerManager.onLeftRoomEvent += playerLeftRoom;
      Prime31.GPGMultiplayerManager.onRealTimeMessageReceivedEvent += realTimeMessageReceived;

      // playerStore must be set before any game starts, because InitializeStartGame and
      // DeactivateGame reach isDonePayment through it.
      playerStore = Factory.Instance.getDataStorage();
      myToken = Factory.Instance.getPlayToken();
      
      switchToControlState(ControlState.IDLE);
    }
    
    private void InitializeHomePlayerGame()
    {
      StartCoroutine(CoroutineInitHomePlayerGame());
    }
  
    private void InitializeOppositePlayerGame()
    {
      StartCoroutine(CoroutineInitOppositePlayerGame());
    }
    
    /// <summary>
    /// Creates the game for the player whose token was confirmed; runGame makes a repeated start a
    /// no-op, and the switch to INIT, which starts the first layer rotation, waits two end-of-frame
    /// points after setup.
    /// </summary>
    private IEnumerator CoroutineInitHomePlayerGame()
    {
      if (runGame)
        yield break;
      
      runGame = true;

      qController = new Cube3dController();
      qController.initGame(homePlayerName, secondPlayerName);
      InitializeStartGame();

      yield return new WaitForEndOfFrame();
      yield return new WaitForEndOfFrame();

      switchToControlState(ControlState.INIT);
    }
    
    /// <summary>
    /// Same setup for the side that confirmed the rival's token, except that
    /// qController.switchPlayer is called once before setup, so this side starts with the other
    /// current player than the home path.
    /// </summary>
    private IEnumerator CoroutineInitOppositePlayerGame()
    {
      if (runGame)
        yield break;
      
      runGame = true;

      qController = new Cube3dController();
      qController.initGame(homePlayerName, secondPlayerName);

      qController.switchPlayer();

      InitializeStartGame();

      yield return new WaitForEndOfFrame();
      yield return new WaitForEndOfFrame();

      switchToControlState(ControlState.INIT);
    }
    
    private void InitializeStartGame()
    {
      // Clearing both last-move positions keeps the rotation checks in playerMove and
      // oppositePlayerMove from comparing against stones of an earlier game.
      stoneA = Vector3.zero;
      stoneB = Vector3.zero;

      // Needs an InGameGuiMultiPlayer component on the same GameObject; the GUI reads the cube
      // through this reference, and DeactivateGame sets it back to null.
      InGameGuiMultiPlayer guiController = this.GetComponent<InGameGuiMultiPlayer>();
      guiController.qController = qController;

      rotator = new CubeRotator();
      game = new GameMultiPlayer(true);
      score = new PlayerScore();

      resetCubeActivity();
      resetMouseInteraction();
      
      showMenu = false;
      showStartMatch = false;
      betweenDuels = false;

      chat.Enable();
      
      publisherCheck();
    }
    
    public static void resetInvitations()
    {
        invitationsCnt = 0;
    }

    private void DeactivateGame()
    {
      // Unsubscribes all service events first, because the scene is reloaded below and this object
      // does not receive them afterwards.
      OnDisable();
      chat.Disable();
      // Back pressed before the rival's confirmation created the game leaves no cube to remove.
      if (qController != null)
      {
        qController.removeCubbies();
        qController.removeColliders();

        UnityEngine.Object.Destroy(qController.getCubeObject());
      }
      qController = null;

      InGameGuiMultiPlayer guiController = this.GetComponent<InGameGuiMultiPlayer>();
      guiController.qController = qController;

      runGame = false;
      
      // Players for whom isDonePayment is false go to the MainMenu scene; the rest reload the
      // current level.
      if (isPromotedAppVideo())
        Application.LoadLevel("MainMenu");
      else
        Application.LoadLevel(Application.loadedLevel);

    }

    private void OnDisable()
    {
      Prime31.GPGManager.authenticationSucceededEvent -= playerAuthenticated;
      Prime31.GPGManager.authenticationFailedEvent -= playerAuthenticationFailed;
      Prime31.GPGManager.loadCurrentPlayerLeaderboardScoreSucceededEvent -= scoresForPlayerIdLoaded;
      Prime31.GPGManager.loadCurrentPlayerLeaderboardScoreFailedEvent -= loadCurrentPlayerLeaderboardScoreFailed;

      Prime31.GPGMultiplayerManager.onInvitationReceivedEvent -= invitationReceived;
      Prime31.GPGMultiplayerManager.onInvitationRemovedEvent -= invitationRemoved;
      Prime31.GPGMultiplayerManager.onInvitationInboxCompletedEvent -= invitationInboxCompleted;
      Prime31.GPGMultiplayerManager.onInvitePlayersCompletedEvent -= invitePlayersCompleted;
      Prime31.GPGMultiplayerManager.onP2PConnectedEvent -= P2PConnected;
      Prime31.GPGMultiplayerManager.onP2PDisconnectedEvent -= P2PDisconnected;
      Prime31.GPGMultiplayerManager.onPeerDeclinedEvent -= peerDeclined;
      Prime31.GPGMultiplayerManager.onPeerDisconnectedEvent -= peerDisconnected;
      Prime31.GPGMultiplayerManager.onRoomConnectedEvent -= roomConnected;
      Prime31.GPGMultiplayerManager.onDisconnectedFromRoomEvent -= playerDisconnectedFromRoom;
      Prime31.GPGMultiplayerManager.onLeftRoomEvent -= playerLeftRoom;
      Prime31.GPGMultiplayerManager.onRealTimeMessageReceivedEvent -= realTimeMessageReceived;
    }

    /// <summary>
    /// GUI coordinates are in the design resolution held in width and height, scaled by
    /// ScreenScale's matrix, which is restored at the end; the first true flag among showMenu,
    /// betweenDuels and showStartMatch picks the screen, otherwise the in-game Back button is
    /// drawn.
    /// </summary>
    private void OnGUI()
    {
      Matrix4x4 originalMatrix = GUI.matrix;
      GUI.matrix = ScreenScale.guiMatrixOnScale( );

      if ( guiSkin )
        GUI.skin = guiSkin;

      // While the menu shows, the other screen flags and startToken are reset on every GUI pass.
      if (showMenu)
      {
        showStartMatch = false;
        betweenDuels = false;
        showChat = false;
        startToken = 0;

        if (authenticationInProgress)
        {
          GUI.Label(new Rect(0.33f * width - 0.25f * width, 0.91f * height, 0.5f * width, 0.13f * height), "Authenticating Player ...");
        }
        
        GUIStyle toggle = GUI.skin.GetStyle("Medium Button");

        // root
        if (GUI.Button(new Rect( 0.5f * width - (0.2f*width), 0.25f * height, 0.4f * width, 0.13f * height ), "Match Maker", toggle ) )
        {
          // Presses while not signed in are ignored and the menu stays up.
          if (Prime31.PlayGameServices.isSignedIn())
          {
              Prime31.GPGMultiplayer.showPlayerSelector(1, 1, 1);
              strBetweenDuels = String.Empty;
              showMenu = false;
              betweenDuels = true;
          }
        }
        
        if (GUI.Button(new Rect(0.5f * width - (0.2f*width), 0.45f * height, 0.4f * width, 0.13f * height), "Find Match", toggle))
        {
          if (Prime31.PlayGameServices.isSignedIn())
          { 
            Prime31.GPGMultiplayer.createRoomProgrammatically(1, 1, 0, 1);
            
            strBetweenDuels = "Searching for duel ...";
            showMenu = false;
            betweenDuels = true;
          }
        }
        
        // Examples of the padded label: 7 gives "Show Invitations ..7", 42 gives " .42", 123 gives
        // " 123".
        string buttonLabel = "Show Invitations";
        if (invitationsCnt > 0) {
            if(invitationsCnt < 10)
                buttonLabel += " .." + invitationsCnt.ToString();
            // Counts are capped at 999 in invitationReceived, so the suffix is always three
            // characters wide.
            if(invitationsCnt >= 10 && invitationsCnt < 100) 
              buttonLabel += " ." + invitationsCnt.ToString();
            if (invitationsCnt >= 100) 
              buttonLabel += " " + invitationsCnt.ToString();
        }

        if (GUI.Button(new Rect( 0.5f * width - (0.2f*width), 0.65f * height, 0.4f * width, 0.13f * height ), buttonLabel, toggle ) )
        {
          if (Prime31.PlayGameServices.isSignedIn())
          {
            Prime31.GPGMultiplayer.showInvitationInbox();
            strBetweenDuels = String.Empty;
            showMenu = false;
            betweenDuels = true;
          }
        }

        // Leaves for MainMenu directly; no room has been joined from this screen.
        if(GUI.Button(new Rect(0.875f * width, 0.9f * height, 0.1f * width, 0.075f * height), "Back"))
        {
           Application.LoadLevel("MainMenu");
        }
      }
      else if(betweenDuels)
      {
        // An empty text hides the label; Match Maker and the inbox clear it until their completion
        // callbacks set "Connecting to duel ...".
        if(strBetweenDuels.Length > 0)
          GUI.Label(new Rect( 0.5f * width - (0.2f*width), 0.7f * height, 0.4f * width, 0.13f * height ),strBetweenDuels);

        if(GUI.Button(new Rect(0.875f * width, 0.9f * height, 0.1f * width, 0.075f * height), "Back"))
        {
          Prime31.GPGMultiplayer.leaveRoom();
          showMenu = true;
          betweenDuels = false;
        }
      }
      else if(showStartMatch)
      {
        GUIStyle toggleMedium = GUI.skin.GetStyle("Medium Button");
        if (GUI.Button(new Rect( 0.5f * width - (0.2f*width), 0.5f * height, 0.4f * width, 0.13f * height ), "Start Duel", toggleMedium))
        {
          // Starts the token handshake; the screen switches away at once, and the game starts
          // later when a confirmation arrives.
          sendStartToken();
          
          showMenu = false;
          showStartMatch = false;
          betweenDuels = false;
        }
        if(GUI.Button(new Rect(0.875f * width, 0.9f * height, 0.1f * width, 0.075f * height), "Back"))
        {  
          Prime31.GPGMultiplayer.leaveRoom();
          showMenu = true;
          betweenDuels = false;
          showStartMatch = false;
        }
      }
      else
      {
        // Hidden while the chat is shown; otherwise it leaves the room and tears the game down,
        // which also reloads the scene.
        if (!showChat)
        {
          if(GUI.Button(new Rect(0.875f * width, 0.9f * height, 0.1f * width, 0.075f * height), "Back"))
          {
              Prime31.GPGMultiplayer.leaveRoom();
              DeactivateGame();

              showMenu = true;
          }
        }
      }
      
      GUI.matrix = originalMatrix;
    }

    /// <summary>
    /// Builds "type|name|param" and sends it reliably to secondPlayerId, e.g.
    /// "Multiplayer|receiveStartToken|5"; null name or param sends nothing, name must not contain
    /// '|', and param may, because the receiver splits into at most three parts.
    /// </summary>
    public void sendTextCommand(AndroidCommandType type, String name, String param)
    {
      if (name == null || param == null)
        return;

      String message = String.Format("{0}|{1}|{2}", type.ToString(), name, param);
      byte[] data = Encoding.UTF8.GetBytes(message);
      if (data != null)
      {
        Prime31.GPGMultiplayer.sendReliableRealtimeMessage(secondPlayerId, data);
      }
    }

    private void executeTextCommand(byte[] message)
    {
      if (message == null)
        return;
      
      String data = Encoding.UTF8.GetString(message);
      
      if (data == null)
        return;

      //  split
      String[ ] tokens = data.Split(new Char[] { '|', '\0' }, 3);
      
      // The split stops at three parts, so extra separators stay in param: "Chat|ObdrzZpravu|a|b"
      // gives param "a|b"; text with fewer than three parts is ignored.
      if (tokens.Length != 3 )
        return;

      String type = tokens[ 0 ];
      String command = tokens[ 1 ];
      String param = tokens[ 2 ];

      // The type must match an AndroidCommandType member name exactly; unknown types and unknown
      // commands have no effect.
      if (!Enum.IsDefined(typeof(AndroidCommandType), type))
        return;

      AndroidCommandType enumType = (AndroidCommandType) Enum.Parse(typeof(AndroidCommandType), type);

      switch (enumType)
      {
        case AndroidCommandType.Chat:
            switch(command)
            {
                case "ObdrzZpravu": 
                  chat.ObdrzZpravu( param );
                  break;
            }
            break;
            
        case AndroidCommandType.Multiplayer:
                switch(command)
                {
                    case "receiveDataFromOppositePlayer":
                        receiveDataFromOppositePlayer( param );
                        break;
                    case "setForeignPlayerName":
                        setForeignPlayerName( param );
                        break;
                    case "receiveStartToken":
                        receiveStartToken( param );  
                        break;
                    case "confirmStartToken":
                        confirmStartToken( param );
                        break;
                    case "InitializeOppositePlayerGame":
                      InitializeOppositePlayerGame();  
                      break;
                }
              break;
      }
    }

    #region Event Listeners
    /// <summary>
    /// The callback argument is not used, which is why Start can pass String.Empty; name and id
    /// come from the local player info.
    /// </summary>
    private void playerAuthenticated(string user_id)
    {
      authenticationInProgress = false;
      
      Prime31.GPGPlayerInfo info = Prime31.PlayGameServices.getLocalPlayerInfo();
      homePlayerName = info.name;
      homePlayerId = info.playerId;
    }

    private void playerAuthenticationFailed(string error)
    {
      authenticationInProgress = false;
    }

    /// <summary>
    /// The leaderboard counts local wins: announceWinner loads the current score and this adds one,
    /// so a loaded 4 is submitted as 5.
    /// </summary>
    private void scoresForPlayerIdLoaded(Prime31.GPGScore score)
    {
      if (score != null)
      {
        // increment the starts found value
        Int64 scoreValue = score.value;
        scoreValue++;

        // post the updated score
        Prime31.PlayGameServices.submitScore(leaderboardId, scoreValue, String.Empty);
      }
    }

    /// <summary>
    /// Submits 1 only when the error text equals "STATUS_OK"; the leaderboard id used is the
    /// callback's parameter, which hides the class constant.
    /// </summary>
    private void loadCurrentPlayerLeaderboardScoreFailed(string leaderboardId, string error)
    {
      if (error == "STATUS_OK")
      {
        // first time we have sent the scoreValue so just report 1
        Prime31.PlayGameServices.submitScore(leaderboardId, 1, String.Empty);
      }
    }

    /// <summary>
    /// The invitation total counts at any time, capped at 999; the notification count grows only
    /// during a game and only while fewer than MAX_NOTIFICATIONS notifications are done.
    /// </summary>
    private void invitationReceived(string invitationId)
    {
      if (invitationsCnt < 999)
        invitationsCnt++;
      
      if (runGame && notificationDoneCnt < MAX_NOTIFICATIONS)
        invitationNotificationCnt++;
    }

    private void invitationRemoved(string invitationId)
    {
      if (invitationsCnt > 0)
        invitationsCnt--;
    }


    /// <summary>
    /// A failed or cancelled inbox returns to the menu, a success shows the connecting text, and
    /// the invitation count is cleared either way.
    /// </summary>
    private void invitationInboxCompleted(bool didSucceed)
    {
      if(!didSucceed)
      {
        showMenu = true;
        betweenDuels = false;
      }
      else
        strBetweenDuels = "Connecting to duel ...";
      
      resetInvitations();
    }


    private void invitePlayersCompleted(bool didSucceed)
    {
      if(!didSucceed)
      {
        showMenu = true;
        betweenDuels = false;
      }
      else
        strBetweenDuels = "Connecting to duel ...";
    }

    private void roomConnected(Prime31.GPGRoom room, Prime31.GPGRoomUpdateStatus statusCode)
    {
    }

    /// <summary>
    /// Only the rival's name and the disconnect flag change here; the current screen stays as it
    /// is.
    /// </summary>
    private void playerDisconnectedFromRoom()
    {
      secondPlayerName = "Rival";

      oppositePlayerDisconnected = true; 
    }

    private void playerLeftRoom()
    {
      secondPlayerName = "Rival";
      
      oppositePlayerDisconnected = true; 
    }


    private void realTimeMessageReceived(string senderParticipantId, byte[] message)
    {
      executeTextCommand(message);
    }
    
    /// <summary>
    /// The participant id becomes the destination of every later sendTextCommand, and the Start
    /// Duel screen replaces whatever screen was shown.
    /// </summary>
    private void P2PConnected(string participantId)
    {
      secondPlayerId = participantId;
      
      oppositePlayerDisconnected = false;
      showStartMatch = true;
      showMenu = false;
      betweenDuels = false;
    }
    
    private void P2PDisconnected(string participantId)
    {
    }

    /// <summary>
    /// A decline returns to the menu only while waiting between duels.
    /// </summary>
    private void peerDeclined(string participantId)
    {
        if(betweenDuels)
        {
            showMenu = true;
            betweenDuels = false;
        }
    }

    private void peerDisconnected(string participantId)
    {
      secondPlayerName = "Rival";
      
      oppositePlayerDisconnected = true; 
      
      // Before a game has started and outside the menu, the waiting screen shows "Rival canceled
      // game." instead of the start screen.
      if(!showMenu && !runGame)
      {
        showStartMatch = false;
        showMenu = false;
        betweenDuels = true;
        strBetweenDuels = "Rival canceled game.";
      }
    }
    #endregion
    
    /// <summary>
    /// Handshake: each side that presses Start Duel sends its name and token once, guarded by
    /// startToken. With tokens 5 and 3, the side holding 3 sees 5 &gt; 3, confirms and starts as
    /// the opposite player; the side holding 5 gets the confirmation and starts as home, while 3
    /// &gt; 5 triggers nothing.
    /// </summary>
    private void sendStartToken()
    {
      if(startToken > 0) return;
      
      sendTextCommand(AndroidCommandType.Multiplayer, "setForeignPlayerName", homePlayerName);
      startToken = myToken;
      sendTextCommand(AndroidCommandType.Multiplayer, "receiveStartToken", startToken.ToString());
    }
    
    private void receiveStartToken(string tokenStr)
    {
      int secondPlayerToken;
      if (!int.TryParse( tokenStr, out secondPlayerToken ))
        return;
      
      // A side that has not pressed Start Duel has startToken 0, so any positive rival token is
      // confirmed; with equal tokens neither side confirms and no game starts.
      if(secondPlayerToken > startToken)
      {
        sendTextCommand(AndroidCommandType.Multiplayer, "setForeignPlayerName", homePlayerName);
        sendTextCommand(AndroidCommandType.Multiplayer, "confirmStartToken", tokenStr);
        go_opposite_to_play = true;
      }
    }
    
    private void confirmStartToken(string tokenStr)
    {
      int secondPlayerToken;
      if (!int.TryParse( tokenStr, out secondPlayerToken ))
        return;
      
      // Compared with myToken rather than startToken, so a confirmation counts even after the menu
      // has reset startToken.
      if(myToken == secondPlayerToken)
      {
        go_me_to_play = true;
      }
    }
    
    private void setForeignPlayerName(string name)
    {
      secondPlayerName = name;
    }
    
    /// <summary>
    /// The move is serialized with PlayerPosition.ToString and parsed on the peer with FromString
    /// in receiveDataFromOppositePlayer.
    /// </summary>
    private void sendDataToOppositePlayer(PlayerPosition plPos)
    {
      String plPosStr = plPos.ToString();
      sendTextCommand(AndroidCommandType.Multiplayer, "receiveDataFromOppositePlayer", plPosStr);
    }
    
    /// <summary>
    /// Only stores the move; Update applies it once a cube controller exists, and a second move
    /// arriving before that frame replaces the first.
    /// </summary>
    private void receiveDataFromOppositePlayer(string opPlPosStr)
    {
      oppositeNextPos = new PlayerPosition();
      oppositeNextPos.FromString(opPlPosStr);
      go_opposite_to_move = true;
    }
    
    void Update()
    {
      // The start flags are handled before the null check below, because they create the
      // controller that the rest of Update needs.
      if (go_me_to_play) 
      {
        go_me_to_play = false;
        InitializeHomePlayerGame();      
      }
      if (go_opposite_to_play) 
      {
        go_opposite_to_play = false;
        InitializeOppositePlayerGame();      
      }

      if (qController == null)
        return;
          
      if(go_opposite_to_move)
      {
        go_opposite_to_move = false;
        oppositePlayerMove(oppositeNextPos); 
      }

      // Input is handled only while the menu is hidden; a received rival move above is applied
      // regardless.
      if (!showMenu)
      {
        // Once set, moveDisable stays true until a mouse-button release below, so input that began
        // under a modal window is not turned into a move.
        if (chat.isChatModalWindow() || showErrorPopUp  )
        {
          moveDisable = true;
        }
  
        if (!moveDisable)
        {
          if (Input.GetKeyDown(KeyCode.Escape))
          {
              if (qController != null)
              {
                qController.removeGreenMark();
                qController.removeRedMark();
              }
          }
        }
        
         // in rotation no continue play with other move
        if (isRotationToLayer())
        {
          continueRotationToLayer();
          return;
        }
  
        if (moveDisable)
        {
          // wait until moude up after last move
          if (Input.GetMouseButtonUp(0) == true)
            moveDisable = false;
          return;
        }
  
        // move next stone
        if (isMoveInProgress())
        {
          // isMoveInProgress is true only on the frame the pause reaches zero, so the pending
          // state change fires once per pause.
          continueWithMoveNextStep();
        }

        // A change from some touches to none, with no release recorded yet, starts inertia from
        // the last measured drag speed.
        int lastFingersCount = fingersCount; 
        fingersCount = getTouchFingersCount();

        if (fingersCount == 0 && lastFingersCount > 0 && timeTouchPhaseEnded == 0f) 
        {
          initInertialMove();
        }

        // Coasting runs only with no fingers down; any touch stops it and clears the release time,
        // so the next release can start inertia again.
        if (fingersCount == 0) 
        {
          if (inertialCubeVelocity != Vector3.zero)
            inertialMoveOfCenterObject();
        }
        else 
        {
          inertialCubeVelocity = Vector3.zero;  
          timeTouchPhaseEnded = 0f;
        }

        // When going from several fingers to one, the reference position is dropped and this frame
        // is skipped, so the next held frame recaptures it before dragging resumes.
        if (fingersCount == 1 && lastFingersCount > 1) 
        {
            resetMouseInteraction();
            previousToucPhase = Input.GetTouch(0).phase; 
            return;
        }
        else 
        {
          // Entering two-finger mode records the start points that the Z rotation is measured
          // against.
          if (fingersCount == 2 && lastFingersCount != 2) 
          {
              setCubeRotationOffset();
          }
        }

        // A release without a drag selects a stone, a press clears the drag flag and captures the
        // reference, and a held button drags or rotates depending on the finger count.
        if (Input.GetMouseButtonUp(0) == true)
        {
            // select stone
            if (!wasMouseMoveInteraction)
            {
              updateCubeSelection();
            }
        }
        else if (Input.GetMouseButtonDown(0) == true)
        {
            wasMouseMoveInteraction = false;
            updateMousePositionOffset();
        }
        else if (Input.GetMouseButton(0) == true)
        {
            if (mouseOffset == Vector3.zero) 
            {
                updateMousePositionOffset();
            }
            else 
            {
        
                if (fingersCount == 0)
                {
                    updateCenterObjectPosition();
                }
                else if (fingersCount == 1)
                {
                    // A single-finger drag is applied only when the touch phase matches the
                    // previous frame, so the first frame after a phase change does not move the
                    // cube.
                    if (Input.GetTouch(0).phase == previousToucPhase)
                      updateCenterObjectPosition();
                    previousToucPhase = Input.GetTouch(0).phase;
                }
                else if (fingersCount == 2)
                {
                    updateCenterObjectRotationInXaxis();
                }
            }
        }
      }
    }



    /// <summary>
    /// These queries read the game model and need a game to have started, because game stays null
    /// until InitializeStartGame.
    /// </summary>
    public bool isGameFinished()
    {
      return game.IsGameOver();
    }

    public bool isGameWinner()
    {
      return game.IsHomePlayerWinner();
    }

    public bool isGameLooser()
    {
      return game.IsAwayPlayerWinner();
    }

    public bool isGameDeuce()
    {
      return game.IsDeuce();
    }
    
    public bool isOppositePlayerDisconnected()
    {
      return oppositePlayerDisconnected;
    }
    
    public PlayerScore PlayScore
    {
      get { return score; }
    }
    
    /// <summary>
    /// The GUI polls this and calls playerHasBeenNotified once per notification it shows; each call
    /// uses up one pending notification and counts one more as done.
    /// </summary>
    public bool notifyInvitation()
    {
        return (invitationNotificationCnt > 0);
    }
    
    public void playerHasBeenNotified()
    {
        if (invitationNotificationCnt > 0)
            invitationNotificationCnt--;
        if (notificationDoneCnt < MAX_NOTIFICATIONS)
            notificationDoneCnt++;
    }

    /// <summary>
    /// Has no effect before a game starts, because rotator is created in InitializeStartGame.
    /// </summary>
    public void changeCubeCenterPosition(Vector2 centerPos)
    {
      if (rotator != null)
      {
        rotator.changeRotationCenter(centerPos);
      }
    }
   

     // count touch fingers on screen when touch phase is not Ended and Canceled
     private int getTouchFingersCount()
     {
      
        // Touches in the Ended or Canceled phase are not counted.
        int validCnt = 0;

        foreach (Touch fingerTouch in Input.touches) 
        {
          if (fingerTouch.phase != TouchPhase.Ended && fingerTouch.phase != TouchPhase.Canceled) 
          {
            validCnt++;
          }
        }

        return validCnt;
    }






    // cube control
    #region Cube Control

    private void updateMousePositionOffset()
    {
        mouseOffset = Input.mousePosition;

    }




    /// <summary>
    /// Rotation starts only after the pointer moves past calculateDistanceFromScreen(3) from the
    /// press point on either axis; without touches it uses the Horizontal and Vertical input axes,
    /// and with touches the first touch's delta scaled by 20 and by ScreenScale's DPI factor.
    /// </summary>
    private void updateCenterObjectPosition()
    {
      if (qController == null)
        return;

        Transform center = qController.get3dCubeTransform();
        if (center != null)
        {
            Vector3 moveAxis;
            moveAxis = center.eulerAngles;

            if (Mathf.Abs(mouseOffset.y - Input.mousePosition.y) > CubeRotator.calculateDistanceFromScreen(3) ||
                Mathf.Abs(mouseOffset.x - Input.mousePosition.x) > CubeRotator.calculateDistanceFromScreen(3))
            {
                wasMouseMoveInteraction = true;

                if (Input.touchCount == 0)
                {
                  // PC
                  if (Input.GetAxis("Horizontal") != 0)
                  {
                      moveAxis.z = Input.GetAxis("Horizontal") * 5.0f * Time.deltaTime;
                      qController.get3dCubeTransform().Rotate(Vector3.down, moveAxis.z, Space.World);
                  }
                  if (Input.GetAxis("Vertical") != 0)
                  {
                      moveAxis.y = Input.GetAxis("Vertical") * 5.0f * Time.deltaTime;
                      qController.get3dCubeTransform().Rotate(Vector3.right, moveAxis.y, Space.World);
                  }
                }
                else
                {
                  // Drag speed is measured fresh each frame; an axis whose delta times 4 stays
                  // within calculateDistanceFromScreen(2) stays zero. A 10-pixel delta over 0.02 s
                  // records 500 pixels per second.
                  trackCubeVelocity = Vector3.zero;
                  // HANDLE TOUCHES
                  if (Input.GetTouch(0).deltaTime > 0)
                  {
                    if (Input.GetTouch(0).phase == TouchPhase.Stationary ||
                        Input.GetTouch(0).phase == TouchPhase.Moved)
                    {

                      // CALCULATE ROTATION SPEED, AREA COEFFICIENT 20
                      moveAxis.z = Input.GetTouch(0).deltaPosition.x * 20 * Time.deltaTime / ScreenScale.DPIOnScale( );
                      qController.get3dCubeTransform().Rotate(Vector3.down, moveAxis.z, Space.World);
                      moveAxis.y = Input.GetTouch(0).deltaPosition.y * 20 * Time.deltaTime / ScreenScale.DPIOnScale( );
                      qController.get3dCubeTransform().Rotate(Vector3.right, moveAxis.y, Space.World);
                      
                     
                      if (Mathf.Abs(Input.GetTouch(0).deltaPosition.x * 4.0f) > CubeRotator.calculateDistanceFromScreen(2))
                      {
                        trackCubeVelocity.x = Input.GetTouch(0).deltaPosition.x / Input.GetTouch(0).deltaTime;
                      }
                      if (Mathf.Abs(Input.GetTouch(0).deltaPosition.y * 4.0f) > CubeRotator.calculateDistanceFromScreen(2))
                      {
                        trackCubeVelocity.y = Input.GetTouch(0).deltaPosition.y / Input.GetTouch(0).deltaTime;
                      }
                    }
                  } 
                  
                }
            }
        }
    }

    // return false if not both touch points found
    private bool bindTwoTouchPoints(out Vector2 firstTouchPoint, out Vector2 secondTouchPoint)
    {
       // Touches are taken in Input.touches order, skipping Ended and Canceled ones, and the loop
       // stops at the second active touch.
       firstTouchPoint = Vector2.zero;
       secondTouchPoint = Vector2.zero;

      if (qController == null)
        return false;

      Transform center = qController.get3dCubeTransform();
      if (center == null)
        return false;
      
      bool taken1 = false;
      bool taken2 = false;

      foreach (Touch fingerTouch in Input.touches)
      {
        if (!taken1)
        {
          if (fingerTouch.phase != TouchPhase.Ended && fingerTouch.phase != TouchPhase.Canceled)
          { 
            firstTouchPoint = fingerTouch.position;
            taken1 = true;
          }
        } 
        else
        {
          if (fingerTouch.phase != TouchPhase.Ended && fingerTouch.phase != TouchPhase.Canceled)
          { 
            secondTouchPoint = fingerTouch.position;
            taken2 = true;
            break;
          }
        }
      }

      return (taken1 && taken2);
    }
     
     
    /// <summary>
    /// Resets the rotator and stores both start points only when two active touches are found;
    /// otherwise the previous offsets stay.
    /// </summary>
    private void setCubeRotationOffset( )
    {
      if (rotator == null)
        return;
      
      Vector2 firstTouchPoint = Vector2.zero;
      Vector2 secondTouchPoint = Vector2.zero;
      if (bindTwoTouchPoints(out firstTouchPoint, out secondTouchPoint) == true)
      {
        rotator.resetToinitalState();
        rotator.setPointOffsets(firstTouchPoint, secondTouchPoint);
      }
    }

    /// <summary>
    /// Rotates about the world Z axis by the rotator's angle between the stored and current touch
    /// points, scaled by 29.97 and Time.deltaTime; the Z speed is recorded only when the angle
    /// exceeds 1 in magnitude.
    /// </summary>
    private void updateCenterObjectRotationInXaxis()
    {
      if (qController == null || rotator == null)
        return;
      
      Vector2 firstTouchPoint = Vector2.zero;
      Vector2 secondTouchPoint = Vector2.zero;
      trackCubeVelocity = Vector3.zero;

      if (bindTwoTouchPoints(out firstTouchPoint, out secondTouchPoint) == true)
      {
        float zAngle = rotator.getAngle(firstTouchPoint, secondTouchPoint);

        if (zAngle != 0 && Time.deltaTime > 0) 
        {
          wasMouseMoveInteraction = true;

          float zAngleStep = zAngle * 29.97f * Time.deltaTime;

          qController.get3dCubeTransform().Rotate(Vector3.forward, zAngleStep, Space.World);
        }

        if (Mathf.Abs(zAngle ) > 1f)
        {
          trackCubeVelocity.z = zAngle / Time.deltaTime;
        }
        
      }



    }
    
    
    /// <summary>
    /// The inertia duration follows the fastest axis: a speed of (1500, -3000, 0) gives 0.0001 *
    /// 3000 = 0.3 s. With all speeds zero, nothing coasts.
    /// </summary>
    private void initInertialMove()
    {
      inertialCubeVelocity = trackCubeVelocity;
      
      float maxv = 0f;
      if (Mathf.Abs(inertialCubeVelocity.x) > maxv)
        maxv = Mathf.Abs(inertialCubeVelocity.x);

      if (Mathf.Abs(inertialCubeVelocity.y) > maxv)
        maxv = Mathf.Abs(inertialCubeVelocity.y);

      if (Mathf.Abs(inertialCubeVelocity.z) > maxv)
        maxv = Mathf.Abs(inertialCubeVelocity.z);

      inertiaDuration = inertialMassConstant * maxv;

      
      trackCubeVelocity = Vector3.zero;
      // Recording the release time also keeps Update from starting inertia again until a new touch
      // clears it.
      timeTouchPhaseEnded = Time.time;
    }
    
    
    private void inertialMoveOfCenterObject()
    {
      Transform center = qController.get3dCubeTransform();
      if (center == null) return;

      if (inertialCubeVelocity != Vector3.zero)
      {
        wasMouseMoveInteraction = true;
        
        // Speed falls linearly from the release speed to zero over inertiaDuration: 0.15 s into a
        // 0.3 s coast, timeFactor is 0.5 and half the speed is applied; Lerp clamps beyond 1 and
        // the coast ends there.
        float timeFactor = (Time.time - timeTouchPhaseEnded) / inertiaDuration;

        Vector3 xyzStep = Vector3.Lerp(inertialCubeVelocity, Vector3.zero, timeFactor);

        if (xyzStep.x != 0)
        {
              // The step is scaled by Time.deltaTime twice, so coasting turns far less per frame
              // than a drag does at the same speed.
              float xStep = xyzStep.x * 10.0f * Time.deltaTime *Time.deltaTime / ScreenScale.DPIOnScale( );
              qController.get3dCubeTransform().Rotate(Vector3.down, xStep, Space.World);
        }
        if (xyzStep.y != 0)
        {
              float yStep = xyzStep.y * 10.0f * Time.deltaTime * Time.deltaTime / ScreenScale.DPIOnScale();
              qController.get3dCubeTransform().Rotate(Vector3.right, yStep, Space.World);
        }
        if (xyzStep.z != 0)
        {
              float zAngleStep = xyzStep.z * 29.97f * Time.deltaTime * Time.deltaTime;
              qController.get3dCubeTransform().Rotate(Vector3.forward, zAngleStep, Space.World);
        }
        
        if (timeFactor >= 1f)
        {
          inertialCubeVelocity = Vector3.zero;
        }
      }
    }


    private void resetMouseInteraction()
    {
        mouseOffset = Vector3.zero;
    }


    private void updateCubeSelection()
    {
        PlayCubePosition playerPos = checkSelectedCube();
        if (playerPos != null)
        {
            if (qController == null)
                return;

            Vector3 pos = LayerTransformer.calculateStonePosition(playerPos);
            // Only positions for which qController.isCubby is false are passed on for a move.
            if (!qController.isCubby(pos))
                selectLayerCube(playerPos);
        }
 
    }
    
    
    
    /// <summary>
    /// Casts a ray from the main camera through the pointer; a hit counts only on a collider tagged
    /// "cubeCollider", which must carry a Stone component, and corner positions according to
    /// Factory.isCornerStonePos are rejected.
    /// </summary>
    private PlayCubePosition checkSelectedCube()
    {

      if (qController == null)
        return null;

      Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
      RaycastHit hit;
      if (Physics.Raycast(ray, out hit))
      {
        GameObject cube = hit.collider.gameObject;
        if (cube.tag == "cubeCollider")
        {
            Stone stone = cube.GetComponent<Stone>();
            PlayCubePosition pos = LayerTransformer.calculatePlayCubePosition(stone.stonePosition);
            Vector3 stonePos = LayerTransformer.calculateStonePosition(pos);
            if (!Factory.isCornerStonePos((int)stonePos.x, (int)stonePos.y, (int)stonePos.z)) 
            {
              return pos;
            }
        }
      }
      return null;
    }    



    /// <summary>
    /// Selections outside PLAYER_MOVE_SELECT, such as while waiting for the rival, are ignored;
    /// entering PLAYER_MOVE runs playerMove at once.
    /// </summary>
    private void selectLayerCube(PlayCubePosition playerPos)
    {
        if (state == ControlState.PLAYER_MOVE_SELECT)
        {
            playerMovePos = new PlayerPosition(playerPos.layer, playerPos.row, playerPos.column, game.Player);
            switchToControlState(ControlState.PLAYER_MOVE);
        }

    }


    #endregion
    // end of cube control


    //  game algoritm
    #region Game Flow
    private void resetCubeActivity()
    {
        // Dropping the pending move together with the pause keeps a countdown from an earlier
        // layer from firing after a reset.
        playerMovePos = null;
        movePause = 0;
    }


    /// <summary>
    /// Clears stones and marks and restarts the model for the current player; called by
    /// continueWithNextLayer after the layer rotation has finished.
    /// </summary>
    private void initGameOnLayer()
    {
        if (qController == null)
            return;

        resetCubeActivity();
        qController.removeCubbies();
        qController.removeGreenMark();
        qController.removeRedMark();
        game.InitGame(qController.getCurrentPlayer().playerId);
    }


    /// <summary>
    /// Turn order comes from the model: when the next player is game.Player the local player
    /// selects, otherwise the state waits in IDLE for a rival move message.
    /// </summary>
    private void continuePlay()
    {
        if (game.NextOnStep() == game.Player)
            switchToControlState(ControlState.PLAYER_MOVE_SELECT);
        else
            switchToControlState(ControlState.IDLE);
    }


    private void finishPlay()
    {
        switchToControlState(ControlState.FINISHED_GAME);
    }


    /// <summary>
    /// A draw changes neither the win count nor the loss count.
    /// </summary>
    private void updateScore()
    {
      if(game.IsHomePlayerWinner())
      {
        score.Win++;
      }
      else if(game.IsAwayPlayerWinner())
      {
        score.Lost++;
      }
    }


    /// <summary>
    /// Entered from INIT: resets the active layer, clears stones, restarts the model for the
    /// current player and starts the rotation that isRotationToLayer polls.
    /// </summary>
    private void activateFirstLayer()
    {
      if (qController == null)
        return;
      
      qController.resetActiveLayer();
      qController.removeCubbies();
      game.InitGame(qController.getCurrentPlayer().playerId);
      switchToControlState(ControlState.ROTATION_TO_LAYER);
    }
 

    private void rotateToLayer()
    {
      if (qController == null)
        return;

      qController.rotateToActiveLayer();
    }

    private void continueRotationToLayer()
    {
      if (qController == null)
        return;

      qController.continueRotToActiveLayer();
    }


    private void addPlayerStone(PlayerPosition playerPos)
    {
      if (qController == null)
        return;

      Vector3 cubePos = LayerTransformer.calculateStonePosition(new PlayCubePosition(playerPos.Row, playerPos.Col, playerPos.Layer));
      // The stone gets the current player's id, which is why both move handlers add it before
      // calling switchPlayer.
      qController.addCubby(qController.getCurrentPlayer().playerId, cubePos);
    }



    private void updateWinnerStones()
    {
      if (qController == null)
        return;

      PlayerPositions winnerRow = game.GetWinnerPositions();
      for (int i = 0; i < winnerRow.Count; i++)
      {
        PlayerPosition pos = winnerRow.PosAt(i);
        Vector3 cubePos = LayerTransformer.calculateStonePosition(new PlayCubePosition(pos.Row, pos.Col, pos.Layer));
        qController.removeCubby(cubePos);
     
        // Winning stones are redrawn with the winner variant of their mark; any other mark is kept
        // unchanged.
        QGame.Const.PlayerId newMark = pos.Mark;
        switch (pos.Mark)
        {
          case PlayerId.PLAYER_A:
            newMark = PlayerId.PLAYER_A_WINNER;
            break;
          case PlayerId.PLAYER_B:
            newMark = PlayerId.PLAYER_B_WINNER;
            break;
        }
        qController.addCubby(newMark, cubePos);
      }
    }


    private void playerMove()
    {
      if (qController == null)
        return;

      qController.removeRedMark();

      // stoneA and stoneB hold the last local and last rival stone positions, and the rotation
      // decision below compares them.
      stoneA = LayerTransformer.calculateStonePosition(new PlayCubePosition(playerMovePos.Row, playerMovePos.Col, playerMovePos.Layer));
      qController.createGreenMark(stoneA);


      game.PlayWithPosition(playerMovePos);
      if (game.IsHomePlayerWinner())
      {
        updateWinnerStones();
      }
      else
      {
        addPlayerStone(playerMovePos);
      }

      // The move goes to the peer after it is applied locally and before the turn switches here.
      sendDataToOppositePlayer(playerMovePos);

      // Layer is zero-based and getInitalLayer is compared one-based, so Layer 0 means layer 1.
      // The cube turns to the move's layer unless it is already there, or the move is on an edge
      // and both last stones share a layer whose one-based number is the initial layer.
      int currlayer = playerMovePos.Layer + 1;
      bool isEdge = PlayerPosition.IsEdge(playerMovePos.Row, playerMovePos.Col);
      
      resetCubeActivity();
      //  next Move
      qController.switchPlayer();

      int rowCol;
      if (qController.getInitalLayer() != currlayer)
      {
        if (isEdge == false ||
          !LayerTransformer.areStonesOnSameLayer(stoneA, stoneB, out rowCol) ||
            qController.getInitalLayer() != rowCol + 1)
        {
          qController.rotateToStoneLayer(currlayer);
          switchToControlState(ControlState.ROTATION_TO_STONE);
          return;
        }
      }


      // Without a rotation, a finished game goes straight to scoring and the layer pause;
      // otherwise the state waits in IDLE for the rival.
      if (game.IsGameOver())
      {
          switchToControlState(ControlState.FINISHED_CUBE_PAUSE);
      }
      else
      {
        switchToControlState(ControlState.IDLE);
      }
    }
    
    /// <summary>
    /// Mirrors playerMove for a received move, but sends nothing back and hands the turn to local
    /// selection when no rotation or game end follows.
    /// </summary>
    private void oppositePlayerMove(PlayerPosition opPlPos)
    {
      if (qController == null || opPlPos == null)
        return;

      qController.removeGreenMark();

      stoneB = LayerTransformer.calculateStonePosition(new PlayCubePosition(opPlPos.Row, opPlPos.Col, opPlPos.Layer));
      qController.createRedMark(stoneB);


      game.PlayWithAwayPlayerPosition(opPlPos);
      if (game.IsAwayPlayerWinner())
      {
        updateWinnerStones();
      }
      else
      {
        addPlayerStone(opPlPos);
      }


      int currlayer = opPlPos.Layer + 1;
      bool isEdge = PlayerPosition.IsEdge(opPlPos.Row, opPlPos.Col);
      resetCubeActivity();
      qController.switchPlayer();

      int rowCol;
      if (qController.getInitalLayer() != currlayer)
      {
        if (isEdge == false ||
          !LayerTransformer.areStonesOnSameLayer(stoneA, stoneB, out rowCol) ||
          qController.getInitalLayer() != rowCol + 1)
        {
          qController.rotateToStoneLayer(currlayer);
          switchToControlState(ControlState.ROTATION_TO_STONE);
          return;
        }
      }


      if (game.IsGameOver())
      {
          switchToControlState(ControlState.FINISHED_CUBE_PAUSE);
      }
      else
      {
        switchToControlState(ControlState.PLAYER_MOVE_SELECT);
      }
    }

    /// <summary>
    /// Runs when a pause ends: after the scoring pause the cube rotates to the next layer, and
    /// after FINISHED_GAME or RESET_GAME the game restarts at INIT; other states do nothing.
    /// </summary>
    private void continueWithMoveNextStep()
    {
        switch (state)
        {
            case ControlState.FINISHED_CUBE_PAUSE:
                switchToControlState(ControlState.ROTATION_TO_LAYER);
                break;
            case ControlState.FINISHED_GAME:
            case ControlState.RESET_GAME:
                switchToControlState(ControlState.INIT);
                break;
        }
    }

    // game move pauses
    private void gameMovePause()
    {
        // The pause is longer by MOVE_PAUSE_MS when the local player moves next: 6000 + 600 = 6600
        // ms.
        if (game.NextOnStep() == game.Player)
            setGameMovePausePlayerNextOnStep();
        else
            setGameMovePause();
    }

    private void layerMovePause()
    {
        // Gives 5000 ms, or 5600 ms when the local player moves next.
        if (game.NextOnStep() == game.Player)
            setLayerMovePausePlayerNextOnStep();
        else
            setLayerMovePause();
    }

    private void continueWithNextLayer()
    {
        initGameOnLayer();
        continuePlay();
    }

    // set time offsets for different game stages
    private void setDefaultPause()
    {
        movePause = DEFAULT_PAUSE_MS;
    }

    private void setLayerMovePause()
    {
        movePause = LAYER_MOVE_PAUSE_MS;
    }

    private void setLayerMovePausePlayerNextOnStep()
    {
        movePause = LAYER_MOVE_PAUSE_MS + MOVE_PAUSE_MS;
    }

    private void setGameMovePause()
    {
        movePause = GAME_FINISHED_MOVE_PAUSE_MS;
    }

    private void setGameMovePausePlayerNextOnStep()
    {
        movePause = GAME_FINISHED_MOVE_PAUSE_MS + MOVE_PAUSE_MS;
    }
    //  move pauses
    private float decMovePause()
    {
        // With 600 ms left and a 0.016 s frame, 584 ms remain; the value never goes below zero.
        movePause -= (Time.deltaTime * 1000);
        if (movePause < 0)
            movePause = 0;
        return movePause;
    }

    private bool isMoveInProgress()
    {
      // No pause gives false; otherwise the pause is counted down and true is returned only on the
      // call that reaches zero. With 10 ms left and a 16 ms frame, this call returns true and the
      // next one false.
      return (movePause <= 0) ? false : (decMovePause() == 0);
    }



    /// <summary>
    /// True while a layer rotation runs, which pauses the rest of Update. When ROTATION_TO_LAYER
    /// finishes, the next layer starts; when ROTATION_TO_STONE finishes, the state becomes
    /// FINISHED_CUBE_PAUSE for a finished game, PLAYER_MOVE_SELECT when the current player is
    /// PLAYER_A, and IDLE otherwise.
    /// </summary>
    private bool isRotationToLayer()
    {
        if (state == ControlState.ROTATION_TO_LAYER)
        {
          if (qController != null && qController.isRotationToLayerFinished())
            continueWithNextLayer();
          else
            return true;
        }

        if (state == ControlState.ROTATION_TO_STONE)
        {
          if (qController != null && qController.isRotationToLayerFinished())
          {
            if (game.IsGameOver())
            {
                switchToControlState(ControlState.FINISHED_CUBE_PAUSE);
            }
            else if (qController.getCurrentPlayer().playerId == PlayerId.PLAYER_A)
            {
              switchToControlState(ControlState.PLAYER_MOVE_SELECT);
            }
            else
            {
              switchToControlState(ControlState.IDLE);
            }
          }
          else
            return true;
        }

        return false;
    }






    private bool isPlayerInIdle()
    {
        return (state == ControlState.IDLE);
    }

    /// <summary>
    /// Only a local win touches the leaderboard; the score callbacks then submit the incremented
    /// total.
    /// </summary>
    private void announceWinner(bool me)
    {
      if (me)
      {
        Prime31.PlayGameServices.loadCurrentPlayerLeaderboardScore(leaderboardId);
      }
    }

    #endregion


    #region Publisher
    /// <summary>
    /// Returns false when the stored Valid string equals any of the three fixed values and true for
    /// anything else.
    /// </summary>
    private bool isDonePayment()
    {
      string valid = playerStore.Data.Valid;
      if (valid != "1/1/2000" && 
        valid != "1/2/2000" &&
        valid != "1/10/2000")
        return true;

      return false;
    }

    private void publisherCheck()
    {
      if (isDonePayment())
      {
        return;
      }
    }
    
    /// <summary>
    /// The negation of isDonePayment; it decides which scene DeactivateGame loads.
    /// </summary>
    private bool isPromotedAppVideo()
    {
      if (isDonePayment())
        return false;
      return true;
    }
    #endregion
    
    /// <summary>
    /// The state is stored before its entry work runs, so nested switches inside that work leave
    /// the last state set in place; INIT leads through activateFirstLayer to ROTATION_TO_LAYER,
    /// FINISHED_CUBE goes on to INIT, and states without a case only record the state.
    /// </summary>
    private void switchToControlState(ControlState next)
    {
        state = next;

        switch (state)
        {
            case ControlState.INIT:
                activateFirstLayer();
                break;
            case ControlState.PLAYER_MOVE:
                    playerMove();
                break;

            case ControlState.FINISHED_CUBE:
                switchToControlState(ControlState.INIT);
                break;

            case ControlState.FINISHED_CUBE_PAUSE:
                updateScore();
                announceWinner(game.IsHomePlayerWinner());
                layerMovePause();
                break;
            case ControlState.ROTATION_TO_LAYER:
                rotateToLayer();
                break;
            
            case ControlState.ROTATION_TO_STONE:
                //rotation on cube 
                break;

            case ControlState.FINISHED_GAME:
                gameMovePause();
                break;

            case ControlState.IDLE:
                break;

        }
    }



  }
}
