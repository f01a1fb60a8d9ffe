/*
 * Draws an about screen with immediate-mode GUI: app and company text with link buttons, a
 * sideways-scrolling row of promoted apps, and a Back button that loads the main menu. Start gets
 * the promotion client, and Update starts catalog use once the client reports a catalog. Update
 * also turns touches into scrolling: a one-finger drag moves requestedScrollPosition, and after
 * release the last drag velocity fades out over a fixed time. OnGUI passes the requested position
 * to the scroll view, keeps the clamped result, and adds up how far the pane moved so that a drag
 * is not taken as a tap on a tile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AppPromotion;
using Quixo.Model;
using UnityEngine;

public class AboutInfo : MonoBehaviour {

    private PromotionClient myPromotion;

    private bool startedPromo = false;

    private Vector2 scrollPosition = Vector2.zero;
    /// <summary>
    /// Position asked for by the touch code; OnGUI passes it to the scroll view and replaces it
    /// with the position the view accepts.
    /// </summary>
    private Vector2 requestedScrollPosition = Vector2.zero;

    /// <summary>
    /// Scroll track area in screen pixels with a top-left origin, its height cut by 54 design units
    /// scaled to the real screen height; touches outside it do not scroll.
    /// </summary>
    private Rect adjustedBounds = new Rect(0.025f * Screen.width, 0.45f * Screen.height - 1, 0.95f * Screen.width, 0.43f * Screen.height + 1 - 54f * Screen.height / ScreenScale.originalHeight);
    private int fingersCount = 0;
    private const float inertiaDuration = 0.75f;
    private float trackScrollVelocity = 0;
    private float inertialScrollVelocity = 0;
    /// <summary>
    /// Time of the last full release; zero means no release is pending, which keeps the release
    /// branch from running again.
    /// </summary>
    private float timeTouchPhaseEnded = 0;
    /// <summary>
    /// Set once the summed pane movement passes a threshold; while it is set, tile clicks are
    /// ignored.
    /// </summary>
    private bool draggedPane = false;
    private float scrollDraggedDistance = 0;

    public GUISkin guiSkin;


    private float width = ScreenScale.originalWidth;
    private float height = ScreenScale.originalHeight;
	// Use this for initialization
	void Start () {
        myPromotion = Singleton<Factory>.Instance.CompanyPromotion.getPromotionClient();
        myPromotion.updatePromotion();
        // If the client already reports ready here, Update never starts catalog use.
        startedPromo = myPromotion.isPromotionReady();
    }

    // Update is called once per frame
    void Update() {

        // Runs once, because startedPromo is set before the coroutine starts.
        if (!startedPromo && myPromotion.isCatalogAvailable()) {
            startedPromo = true;

            StartCoroutine(useMyCatalog());
        }

        int oldFingerCount = fingersCount;
        fingersCount = getTouchFingersCount();

        // Runs on the first frame with no active fingers after a touch: the last tracked velocity
        // becomes the coasting velocity and its fade clock starts.
        if (fingersCount == 0 && oldFingerCount > 0 && timeTouchPhaseEnded == 0) {
            inertialScrollVelocity = trackScrollVelocity;
            trackScrollVelocity = 0;
            timeTouchPhaseEnded = Time.time;
        }

        if (fingersCount == 0) {
            // Not on the frame the finger lifts: OnGUI still has to ignore that release over a tile.
            if (oldFingerCount == 0) resetDraggedPane();

            if (inertialScrollVelocity != 0) {
                inertialMoveOfScrollList();
            }
        }
        else {
            // Any touch stops coasting and clears the pending release.
            inertialScrollVelocity = 0;
            timeTouchPhaseEnded = 0;
        }

        if (fingersCount == 1) {
            updateListScrolling();
        }


    }

    void OnGUI() {
        Matrix4x4 oldMatrix = GUI.matrix;
        GUI.matrix = ScreenScale.guiMatrixOnScale();

        if (guiSkin) {
            GUI.skin = guiSkin;
        }

        GUI.Label(new Rect(0.025f * width, 10, 0.95f*width, 75), AboutMessage.getAppInfo());

        GUIStyle webLinkButton = GUI.skin.GetStyle("WebLink Button");
        if (GUI.Button(new Rect(0.025f * width, 70, 0.34f*width, 40), AboutMessage.getAppWebInfo(), webLinkButton))
        {
            // The stored web text has no scheme, so one is added before opening.
            Application.OpenURL("http://" + AboutMessage.getAppWebInfo());
        }

        GUI.Label(new Rect(0.025f * width, 120, 0.95f * width, 75), AboutMessage.getCompanyInfo());

        if (GUI.Button(new Rect(0.025f*width, 180, 0.183f*width, 40), AboutMessage.getCompanyWebInfo(), webLinkButton))
        {
            Application.OpenURL("http://" + AboutMessage.getCompanyWebInfo());
        }

        List<AppPreview> promotedApps = myPromotion.getPromotedApps();


        if (promotedApps != null && promotedApps.Count > 0)
        {
            GUI.Label(new Rect(0.025f*width, 249, 0.95f*width, 60), "Please look at next products from Talvevia company:");

            Rect trackPosition = new Rect(0.025f*width, 0.45f*height - 1, 0.95f*width, 0.43f*height + 1);
            GUI.Box(trackPosition, string.Empty);


            Vector2 oldScrollPosition = scrollPosition;
            // Content width grows by 245 design units per app, so 3 apps give (5 + 735) divided by
            // the same aspect factor the tiles use.
            scrollPosition = GUI.BeginScrollView(trackPosition, requestedScrollPosition,
                new Rect(0, 0, (5+promotedApps.Count*245) / ScreenScale.aspectRatioOnScale(), 0.3f*height));
            // Measures the movement the view applied after clamping, not the raw finger movement.
            checkDraggedPaneDistance(oldScrollPosition, scrollPosition);
            requestedScrollPosition = scrollPosition;

            GUIStyle previewButton = GUI.skin.GetStyle("Preview Button");

            for (int i = 0; i < promotedApps.Count; i++)
            {
                // The button call comes first, so the tile is always drawn and takes the click;
                // the click is dropped when the pane was dragged.
                if (GUI.Button(new Rect((5+i*245) / ScreenScale.aspectRatioOnScale(), 5, 240 / ScreenScale.aspectRatioOnScale(), 240), promotedApps[i].Title, previewButton)
                    && !draggedPane)
                {
                    Application.OpenURL("market://details?id=" + promotedApps[i].ProductId);
                }
                
                GUI.DrawTexture(new Rect((35+i*245) / ScreenScale.aspectRatioOnScale(), 15, 175 / ScreenScale.aspectRatioOnScale(), 175), promotedApps[i].Icon);
            }

            GUI.EndScrollView();
        }

        if (GUI.Button(new Rect(0.875f*width, 0.9f*height, 0.1f*width, 0.075f*height), "Back"))
        {
            Application.LoadLevel("MainMenu");
        }

        // Restores the matrix so that later GUI code is not scaled.
        GUI.matrix = oldMatrix;
    }

    protected IEnumerator useMyCatalog()
    {
        // Runs at once when StartCoroutine is called; the yield only ends the coroutine one frame
        // later.
        myPromotion.useCatalog();

        yield return null;
    }


    private bool IsTouchInsideList(Vector2 touchPos)
    {
        // Touch y is measured from the bottom of the screen; flipping it matches the top-left
        // origin of adjustedBounds.
        Vector2 revalidPos = new Vector2(touchPos.x, Screen.height - touchPos.y);
        return adjustedBounds.Contains(revalidPos);
    }


    private int getTouchFingersCount()
    {
        int count = 0;
        foreach (Touch touchedFinger in Input.touches)
        {
            // Ended and canceled touches are left out, so the count drops to zero on the frame the
            // last finger lifts.
            if (touchedFinger.phase != TouchPhase.Canceled && touchedFinger.phase != TouchPhase.Ended)
            {
                count += 1;
            }
        }
        return count;
    }


    private bool bindOneTouchPoint(out Touch firstTouch)
    {
        firstTouch = new Touch();
        foreach (Touch touchedFinger in Input.touches)
        {
            if (touchedFinger.phase != TouchPhase.Canceled && touchedFinger.phase != TouchPhase.Ended)
            {
                firstTouch = touchedFinger;
                return true;
            }
        }
        return false;
    }

    private void resetDraggedPane()
    {
        scrollDraggedDistance = 0;
        draggedPane = false;
    }

    private void updateListScrolling()
    {
        // Cleared every frame, so a velocity only remains from a frame with a large enough
        // sideways move.
        trackScrollVelocity = 0;
        Touch oneTouch;
        if (!bindOneTouchPoint(out oneTouch))
        {
            return; // without touch point
        }

        bool bindedTouchOnTrack = IsTouchInsideList(oneTouch.position);

        if (bindedTouchOnTrack)
        {
            if (oneTouch.deltaTime > 0)
            {
                if (oneTouch.phase == TouchPhase.Moved)
                {
                    // Moves the offset against the finger by three times the distance, converted
                    // to design units; when the design width is twice the screen width, a 10-pixel
                    // swipe moves it 60 units.
                    requestedScrollPosition.x -= 3 * oneTouch.deltaPosition.x * width / Screen.width;
                }
                if (Mathf.Abs(oneTouch.deltaPosition.x*1.5f) > CubeRotator.calculateDistanceFromScreen(1))
                {
                    // Velocity in screen pixels per second, taken only from moves above the jitter
                    // threshold.
                    trackScrollVelocity = oneTouch.deltaPosition.x / oneTouch.deltaTime;
                }
            }
        }
        else
        {
            resetDraggedPane();
        }
    }


    private void inertialMoveOfScrollList()
    {
        if (inertialScrollVelocity != 0)
        {
            // t is the elapsed share of the 0.75 s fade; Lerp clamps it, so the velocity falls
            // linearly to zero and is halved after 0.375 s.
            float t = (Time.time - timeTouchPhaseEnded) / inertiaDuration;
            float frameVelocity = Mathf.Lerp(inertialScrollVelocity, 0, t);
            requestedScrollPosition.x -= frameVelocity * Time.deltaTime * width / Screen.width;

            if (t >= 1.0f)
            {
                inertialScrollVelocity = 0;
            }
        }
    }
    private void checkDraggedPaneDistance(Vector2 prevPosition, Vector2 actualPosition)
    {
        // The sum is signed, so moving back and forth can cancel out.
        scrollDraggedDistance += actualPosition.x - prevPosition.x;
        if (Mathf.Abs(scrollDraggedDistance) > CubeRotator.calculateDistanceFromScreen(3))
        {
            draggedPane = true;
        }
    }


}
