/*
 * Multiplayer chat panel drawn with immediate-mode GUI at a reference resolution scaled by
 * ScreenScale. While hidden, it shows a Chat button whose label counts unread messages and blinks
 * when one arrives. Show calls GameHide.Hide, marks the chat open on GameControllerMultiPlayer and
 * shifts the cube centre, and Hide reverses all three. Outgoing text is time-stamped, appended
 * locally and sent through the controller, while incoming text arrives through ObdrzZpravu.
 * Nothing is drawn until Enable is called.
 */
using System;
using UnityEngine;
using Quixo.Controller;

public class Chat : MonoBehaviour {
    private Transform myTransform;
    public GUISkin guiSkin;
    public GUISkin emptySkin;
    public GUISkin skin;
    public bool zapisDole;           
    private float width = ScreenScale.originalWidth;
    private float height = ScreenScale.originalHeight;
    /// <summary>
    /// sirka and vyska size the message box at 60% and 80% of the reference screen, and sirkaTl and
    /// vyskaTl size the Send button.
    /// </summary>
    private int sirka = Mathf.RoundToInt(0.6f * ScreenScale.originalWidth);
    private int vyska = Mathf.RoundToInt(0.8f * ScreenScale.originalHeight);
    private int sirkaTl = Mathf.RoundToInt(0.1f * ScreenScale.originalWidth);
    private int vyskaTl = Mathf.RoundToInt(0.075f * ScreenScale.originalHeight);
    private string vsechnyZpravy = string.Empty;
    private string novyString;
    private string domaciHrac = "Home player";
    private Vector2 scrollViewVector = Vector2.zero;
    /// <summary>
    /// Last frame's scroll position, compared in OnGUI to flag frames where the log was scrolled.
    /// </summary>
    private Vector2 scrollViewVectorPrevious = Vector2.zero;
    public bool isChatHidden;       
    private GameControllerMultiPlayer gcm;
    private GameHide gameHide;
    private string chatButtonText = "Chat";
    private int pocetNovychZprav;
    private bool chatEnabled;
    private bool isChatModal;
    private bool isAnimatedChatButton;
    private int buttonFrameIndex;
    
    void Awake () {
		myTransform = transform;			    
        gameHide = GameObject.Find("_Game").GetComponent<GameHide>();

        novyString = string.Empty;
        // Needs scene objects named _Game and MainCamera carrying these components.
        gcm = GameObject.Find("MainCamera").GetComponent<GameControllerMultiPlayer>();
    }        
    void Start () {
		Hide();
    }
    void Update () {
        // The blink lasts about 61 frames after animationChatButtonOn, then switches itself off.
        if (isAnimatedChatButton == true) {
            buttonFrameIndex++;
            if (buttonFrameIndex > 60) {
                buttonFrameIndex = 0;
                isAnimatedChatButton = false;
            }		
        }
        else {
            buttonFrameIndex = 0;
        }
    }
    void OnGUI() {
        Matrix4x4 guiMatrix = GUI.matrix;
        GUI.matrix = ScreenScale.guiMatrixOnScale();
   
        if (chatEnabled == true) {
            if (guiSkin)
                GUI.skin = guiSkin;
          
            if (isChatHidden) {
                // Frames 1–22 and 31–52 draw the button with its hover look, giving two flashes
                // per animation.
                if ( (buttonFrameIndex > 0 && buttonFrameIndex < 23) || (buttonFrameIndex > 30 && buttonFrameIndex < 53) ) {
                    GUI.skin.button.normal = GUI.skin.button.onHover;
                }        
                if(GUI.Button(new Rect(0.85f * width, 0.1f * height, 0.125f * width, 0.075f * height), chatButtonText)) {
                    GUI.skin.button.normal = GUI.skin.button.onNormal;
                    Show ();
                }
                // Put back every frame because the skin's style is shared and would otherwise stay
                // highlighted.
                GUI.skin.button.normal = GUI.skin.button.onNormal;
            }
            else {                		
                float scrollBarWidth = GUI.skin.GetStyle("verticalscrollbar").fixedWidth; 

                // Content height is measured at width sirka so the scroll view can reach the last
                // line.
                float finalHeight = GUI.skin.GetStyle("label").CalcHeight(new GUIContent(vsechnyZpravy), sirka);
                Rect scrollView = new Rect(0.025f * width, 0.9f * height - vyska - 5, sirka, vyska);                                                                             

                GUI.Box(scrollView, string.Empty);
                scrollViewVectorPrevious = scrollViewVector;
                scrollViewVector = GUI.BeginScrollView(scrollView, scrollViewVector, new Rect(0, 0, 0.33f * width, finalHeight));
                {
                    GUI.Label(new Rect(5, 0, sirka - scrollBarWidth, finalHeight), vsechnyZpravy);
                }
                GUI.EndScrollView();
                // True only on frames where the scroll position changed, as exposed by
                // isChatModalWindow.
                isChatModal = (scrollViewVectorPrevious == scrollViewVector) ? false : true;  

                novyString = GUI.TextArea(new Rect(0.025f * width, 0.9f * height, sirka - sirkaTl - 5, vyskaTl), novyString, guiSkin.textField);				              
                if (GUI.Button(new Rect(0.025f * width + sirka - sirkaTl, 0.9f * height, sirkaTl, vyskaTl), "Send")) {
                    OdesliZpravu(novyString);
                    novyString = string.Empty;
                    // Unity clamps this to the bottom, so the newest line shows after sending.
                    scrollViewVector.y = Mathf.Infinity;                        
                }
                if(GUI.Button(new Rect(0.875f * width, 0.9f * height, 0.1f * width, 0.075f * height), "Back")) {
                    Hide ();
                }                                                 
            }          
        } 

        GUI.matrix = guiMatrix;

    }
    private void OdesliZpravu(string zprava) {
        if (zprava != string.Empty) {
            domaciHrac = gcm.homePlayerName;
            string pom = ":";
            // Pads single-digit minutes, so 9 h 5 min becomes 9:05, while the hour is left
            // unpadded.
            if (DateTime.Now.Minute.ToString().Length == 1)
                pom = ":0";
            string datum = DateTime.Now.Hour + pom + DateTime.Now.Minute;
            string odesilanaZprava = datum + " (" + domaciHrac + "): " + zprava;  
            vsechnyZpravy = vsechnyZpravy + "\n" + odesilanaZprava;  
            // Appended locally before sending. The command name passed is ObdrzZpravu, matching
            // the receiving method below.
            gcm.sendTextCommand(AndroidCommandType.Chat,"ObdrzZpravu",odesilanaZprava);
        }
    }
    public void ObdrzZpravu(string novaZprava) {
        if (isChatHidden) {
            animationChatButtonOn();        
        }

        // The counter still grows while the panel is open; Show and Hide reset it.
        vsechnyZpravy = vsechnyZpravy + "\n" + novaZprava;             
        pocetNovychZprav++;
        if (pocetNovychZprav > 999)
            pocetNovychZprav = 999;        
        // Dots keep the label length fixed: 5 gives Chat ..5, 42 gives Chat .42, and 123 gives
        // Chat 123, capped at 999.
        if (pocetNovychZprav < 10)
            chatButtonText = "Chat .." + pocetNovychZprav;
        if (pocetNovychZprav >= 10)
            chatButtonText = "Chat ." + pocetNovychZprav;
        if (pocetNovychZprav >= 100)
            chatButtonText = "Chat " + pocetNovychZprav;
    }
    public void Show() {        
        gameHide.Hide();
        gcm.showChat = true;
        isChatHidden = false;
        myTransform.position = new Vector3(0.3f,0.45f,0.0f);
        // On an 800×480 screen the cube centre becomes (640, 216), and Hide puts it back at the
        // middle.
        gcm.changeCubeCenterPosition(new Vector2(myTransform.position.x * Screen.width + Screen.width/2,myTransform.position.y*Screen.height));
        animationChatButtonOff();
        chatButtonText = "Chat";
        pocetNovychZprav = 0;
    }    
    public void Hide() {
        gameHide.Show();
        gcm.showChat = false;
        isChatHidden = true;
        // Moves the object to a fixed far point instead of deactivating it, so its scripts keep
        // running.
        myTransform.position = new Vector3(10f,10f,10f);
        gcm.changeCubeCenterPosition(new Vector2(Screen.width/2,Screen.height/2));
        chatButtonText = "Chat";
        pocetNovychZprav = 0;
    }
    public void Enable() {
        chatEnabled = true;
    }
    public void Disable() {
        chatEnabled = false;
    }
    public bool isChatEnabled() {
        return chatEnabled;
    }
    public bool isChatWindow() {
        return !isChatHidden;
    }
    public bool isChatModalWindow() {
        return isChatModal;
    }
    public void animationChatButtonOn() {
        isAnimatedChatButton = true;
    }
    public void animationChatButtonOff() {
        isAnimatedChatButton = false;
    }
}
