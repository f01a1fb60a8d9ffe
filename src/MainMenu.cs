/*
 * Draws the main menu with Unity's immediate-mode GUI, optionally fading it in from black. The
 * Multi Player button goes through an unlock flow that may first show a Unity Ads video or a
 * Google Play purchase dialog. Start scales the layout, subscribes billing callbacks that
 * OnDisable removes, and initializes billing. Those callbacks and the ad result callback only set
 * flags or load scenes, and OnGUI reads the flags each frame to draw at most one modal window.
 * Payment state comes from the player store's Valid string: three fixed date strings mean unpaid,
 * and any other value counts as paid, with a date checked against a one-month window.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections.Generic;

using Quixo.Model;
using Quixo.Controller;

public class MainMenu : MonoBehaviour {
		/// <summary>
		/// Fade speed in alpha units per second; at 0.2 a full fade from 0 to 1 takes five seconds.
		/// </summary>
		private const float changeDeltaFade = 0.2F;
		public GUISkin guiSkin;
		public Texture2D blackTexture;

		/// <summary>
		/// All rects are in these reference units, because OnGUI installs the ScreenScale matrix
		/// before drawing.
		/// </summary>
		private float width = ScreenScale.originalWidth;
		private float height = ScreenScale.originalHeight;
		/// <summary>
		/// Layout fractions for the button row; Start turns sirkaButtonu, vyskaButtonu and mezera
		/// into reference units, so they mean different things before and after Start.
		/// </summary>
		float polozekMenu = 3f;
		float mezera = 0.1f;
		float sirkaButtonu = 0.4f;
		float vyskaButtonu = 0.13f;
		/// <summary>
		/// Update moves alphaColor toward alphaTarget; OnGUI ends the fade once they are exactly
		/// equal, which MoveTowards reaches without overshooting.
		/// </summary>
		float alphaColor = 0f;
		float alphaTarget = 1f;
		bool isFadeIn = false;

		PlayerDataStore playerStore;
		/// <summary>
		/// isUnlockingMP shows the unlocking label while a video or inventory query is pending;
		/// enforceMenuOff hides the menu buttons after a finished single-player game until a
		/// skipped video clears it.
		/// </summary>
		bool isUnlockingMP = false;
		bool enforceMenuOff = false;

		/// <summary>
		/// Set by the billing-supported callbacks and cleared when an inventory query fails; it
		/// decides whether the unlock flow asks the store for inventory.
		/// </summary>
		bool isBilling = false;
		/// <summary>
		/// Each flag selects one modal in OnGUI; if several are true, only the first in the else-if
		/// chain is drawn.
		/// </summary>
		bool showModalBuyApp1 = false;
		bool showModalBuyApp2 = false;
		bool showModalBuyApp3 = false;
		bool showModalPurchaseSucceeded = false;
		bool showModalPurchaseFailed = false;
		bool showModalPurchaseRestored = false;
		bool showModalNonePurchaseRestored = false;
		bool processPurchaseRestore = false;
		string GoogleBillingKey = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
		/// <summary>
		/// Product ids passed to queryInventory and purchaseProduct; the buy helpers index into
		/// this array.
		/// </summary>
		string[] inventorySkus = new string[] {"unlimited1"};
		/// <summary>
		/// Filled by inventoryContainsProduct and shown in the buy dialogs.
		/// </summary>
		string productPrice = string.Empty;

		/// <summary>
		/// Initializes ads only on supported platforms and only once, with precaching allowed.
		/// </summary>
		void Awake()
		{
				if (Advertisement.isSupported) {
						Advertisement.allowPrecache = true;
						if (!Advertisement.isInitialized) {
								Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
						}
				}
		}
	
		void Start()
		{
				// Centers the row, and must run before the fields are rescaled below: 3 items of
				// 0.4 plus 2 gaps of 0.1 total 1.4, so positionX = (1 - 1.4) / 2 = -0.2.
				float positionX = (1f - (mezera * (polozekMenu - 1f) + polozekMenu * sirkaButtonu)) / 2f;
				sirkaButtonu = sirkaButtonu * width;
				vyskaButtonu = vyskaButtonu * height;
				mezera = mezera * width;

				isFadeIn = Singleton<Factory>.Instance.getFadeInToMainMenu();

				transform.position = new Vector3(positionX, transform.position.y, transform.position.z);

				Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;
				Application.backgroundLoadingPriority = ThreadPriority.Low;

				playerStore = Singleton<Factory>.Instance.getDataStorage();
				// Must follow the playerStore assignment because it reads the saved score; it may
				// start a video or load the multiplayer scene right away.
				checkSinglePlayerIsFinished();

				// subscribe to billing events
				GoogleIABManager.billingSupportedEvent += billingSupported;
				GoogleIABManager.billingNotSupportedEvent += billingNotSupported;
				GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceeded;
				GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailed;
				GoogleIABManager.purchaseSucceededEvent += purchaseSucceeded;
				GoogleIABManager.purchaseFailedEvent += purchaseFailed;

				// Google Play key
				GoogleIAB.init( GoogleBillingKey );
		}

		void OnDisable()
		{
				// remove all the event handlers
				GoogleIABManager.billingSupportedEvent -= billingSupported;
				GoogleIABManager.billingNotSupportedEvent -= billingNotSupported;
				GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceeded;
				GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailed;
				GoogleIABManager.purchaseSucceededEvent -= purchaseSucceeded;
				GoogleIABManager.purchaseFailedEvent -= purchaseFailed;
		}

		void Update()
		{
				if (isFadeIn) {
						// A time-based step keeps the fade speed independent of frame rate.
						float step = changeDeltaFade * Time.deltaTime;
						alphaColor = Mathf.MoveTowards(alphaColor, alphaTarget, step);
				}
		}

		void OnGUI()
		{
				// Saves the current GUI matrix and installs the scaled one for everything below;
				// it is restored at the end.
				Matrix4x4 oldM = GUI.matrix;
				GUI.matrix = ScreenScale.guiMatrixOnScale();

				if (guiSkin) 
				{
					GUI.skin = guiSkin;
				}

				// Tints everything drawn after this, so menu and modals fade in together.
				if (isFadeIn) {
						GUI.color = new Color(1f, 1f, 1f, alphaColor);
				}
			
				if(showModalBuyApp1)
				{
						// All modals use window id 0 and share this placement: x = 0.5w - 0.22w =
						// 0.28w with width 0.42w, so the window spans 0.28w to 0.70w.
						Rect windowRect = new Rect((0.5f * width) - (0.22f * width), (0.5f * height) - (0.28f * height), 0.42f * width, 0.46f * height);
						GUI.ModalWindow(0, windowRect, this.DoMyWindowBuyApp1, string.Empty);
				} else if(showModalBuyApp2)
				{
						Rect windowRect = new Rect((0.5f * width) - (0.22f * width), (0.5f * height) - (0.28f * height), 0.42f * width, 0.46f * height);
						GUI.ModalWindow(0, windowRect, this.DoMyWindowBuyApp2, string.Empty);
				} else if(showModalBuyApp3)
				{
						Rect windowRect = new Rect((0.5f * width) - (0.22f * width), (0.5f * height) - (0.28f * height), 0.42f * width, 0.5f * height);
						GUI.ModalWindow(0, windowRect, this.DoMyWindowBuyApp3, string.Empty);
				} else if(showModalPurchaseSucceeded)
				{
						Rect windowRect = new Rect((0.5f * width) - (0.22f * width), (0.5f * height) - (0.28f * height), 0.42f * width, 0.46f * height);
						GUI.ModalWindow(0, windowRect, this.DoMyWindowPurchaseSucceeded, string.Empty);
				} else if(showModalPurchaseFailed)
				{
						Rect windowRect = new Rect((0.5f * width) - (0.22f * width), (0.5f * height) - (0.28f * height), 0.42f * width, 0.46f * height);
						GUI.ModalWindow(0, windowRect, this.DoMyWindowPurchaseFailed, string.Empty);
				} else if(showModalPurchaseRestored)
				{
						Rect windowRect = new Rect((0.5f * width) - (0.22f * width), (0.5f * height) - (0.28f * height), 0.42f * width, 0.46f * height);
						GUI.ModalWindow(0, windowRect, this.DoMyWindowPurchaseRestored, string.Empty);
				} else if(showModalNonePurchaseRestored)
				{
						Rect windowRect = new Rect((0.5f * width) - (0.22f * width), (0.5f * height) - (0.28f * height), 0.42f * width, 0.46f * height);
						GUI.ModalWindow(0, windowRect, this.DoMyWindowNonePurchaseRestored, string.Empty);
				}else if(!enforceMenuOff)
				{
						// Menu buttons appear only when no modal is open and the menu isn't forced
						// off.
						GUIStyle buttonStyle = GUI.skin.GetStyle("Big Button");
						// Buttons are centered at x = 0.5w - sirkaButtonu / 2 and stacked at 25%,
						// 45% and 65% of the height.
						if (GUI.Button(new Rect((0.5f * width) - (sirkaButtonu / 2f), 0.25f * height, sirkaButtonu, vyskaButtonu), "Single Player", buttonStyle))
						{
								Singleton<Factory>.Instance.deactivateFadeInToMainMenu();
								Application.LoadLevel("MainSinglePlayer");
						}
						if (GUI.Button(new Rect((0.5f * width) - (sirkaButtonu / 2f), 0.45f * height, sirkaButtonu, vyskaButtonu), "Multi Player", buttonStyle))
						{
								Singleton<Factory>.Instance.deactivateFadeInToMainMenu();
								// Multi Player doesn't load a scene directly;
								// processUnlockMultiplayer chooses between loading, a video or a
								// billing query.
								processUnlockMultiplayer();
						}
						if (GUI.Button(new Rect((0.5f * width) - (sirkaButtonu / 2f), 0.65f * height, sirkaButtonu, vyskaButtonu), "Game Manual", buttonStyle))
						{
								Singleton<Factory>.Instance.deactivateFadeInToMainMenu();
								Application.LoadLevel("GameManual");
						}
						if (GUI.Button(new Rect(0.775f * width, 0.025f * height, 0.2f * width, 0.075f * height), "More Games"))
						{
								Singleton<Factory>.Instance.deactivateFadeInToMainMenu();
								Application.LoadLevel("About");
						}

						if (GUI.Button(new Rect(0.875f * width, 0.9f * height, 0.1f * width, 0.075f * height), "Exit"))
						{
								Application.Quit();
						}
				}
				// Drawn outside the modal chain, so it stays visible under a modal.
				if (isUnlockingMP) {
						GUI.Label(new Rect((0.33f * width) - (0.25f * width), 0.91f * height, 0.5f * width, 0.13f * height), "Unlocking Multi Player ...");
				}

				if (isFadeIn) {
						// The black overlay is drawn last with alpha 1 - alphaColor, so at
						// alphaColor 0.6 it is 0.4 opaque; once the target is reached, the factory
						// flag and isFadeIn are cleared.
						GUI.color = new Color(1f, 1f, 1f, 1f - alphaColor);
						GUI.DrawTexture(new Rect(0, 0, width, height), blackTexture);
						if (alphaColor == alphaTarget) {
								Singleton<Factory>.Instance.deactivateFadeInToMainMenu();
								isFadeIn = false;
						}
				}

				GUI.matrix = oldM;
		}
	
		/// <summary>
		/// The shared skin's label alignment is changed for centered text and restored at the end
		/// so other labels keep theirs. Both buttons close the dialog first. Cancel falls back to a
		/// video, and Buy starts a purchase of the first SKU.
		/// </summary>
		void DoMyWindowBuyApp1(int windowID) {
				string labelMsg = "Buy App to stop all\nadvertising.\nPRICE: " + productPrice; 
				TextAnchor oldLabelAlignment = GUI.skin.label.alignment;
				GUI.skin.label.alignment = TextAnchor.UpperCenter;
				GUI.Label(new Rect(0.02f * width, 0.08f * height, 0.4f * width, 0.25f * height), labelMsg);
				if (GUI.Button(new Rect(0.21f * width - (0.145f * width), 0.29f * height, 0.135f * width, 0.1f * height), "Cancel")) {
						showModalBuyApp1 = false;		
						userCanceledPurchase();
				}
				if (GUI.Button(new Rect(0.21f * width + 0.025f * width, 0.29f * height, 0.135f * width, 0.1f * height), "Buy")) {
						showModalBuyApp1 = false;		
						buyAppDiscount0();
				}
				GUI.skin.label.alignment = oldLabelAlignment;
		}

		/// <summary>
		/// Same layout as the first buy dialog with a longer message in a taller label; Buy uses
		/// the second SKU slot.
		/// </summary>
		void DoMyWindowBuyApp2(int windowID) {
				string labelMsg = "Buy App to stop all\nadvertising,\nthe 1st discount!\nPRICE: " + productPrice; 
				TextAnchor oldLabelAlignment = GUI.skin.label.alignment;
				GUI.skin.label.alignment = TextAnchor.UpperCenter;
				GUI.Label(new Rect(0.02f * width, 0.04f * height, 0.4f * width, 0.29f * height), labelMsg);
				if (GUI.Button(new Rect(0.21f * width - (0.145f * width), 0.29f * height, 0.135f * width, 0.1f * height), "Cancel")) {
						showModalBuyApp2 = false;		
						userCanceledPurchase();
				}
				if (GUI.Button(new Rect(0.21f * width + 0.025f * width, 0.29f * height, 0.135f * width, 0.1f * height), "Buy")) {
						showModalBuyApp2 = false;		
						buyAppDiscount1();
				}
				GUI.skin.label.alignment = oldLabelAlignment;
		}

		/// <summary>
		/// Third variant, paired with the taller window set in OnGUI; its buttons sit lower at 0.33
		/// of the height to fit the longer message.
		/// </summary>
		void DoMyWindowBuyApp3(int windowID) {
				string labelMsg = "Buy App to stop all\nadvertising,\nthe 2nd discount\nand last chance!\nPRICE: " + productPrice; 
				TextAnchor oldLabelAlignment = GUI.skin.label.alignment;
				GUI.skin.label.alignment = TextAnchor.UpperCenter;
				GUI.Label(new Rect(0.02f * width, 0.04f * height, 0.4f * width, 0.29f * height), labelMsg);
				if (GUI.Button(new Rect(0.21f * width - (0.145f * width), 0.33f * height, 0.135f * width, 0.1f * height), "Cancel")) {
						showModalBuyApp3 = false;		
						userCanceledPurchase();
				}
				if (GUI.Button(new Rect(0.21f * width + 0.025f * width, 0.33f * height, 0.135f * width, 0.1f * height), "Buy")) {
						showModalBuyApp3 = false;		
						buyAppDiscount2();
				}
				GUI.skin.label.alignment = oldLabelAlignment;
		}

		/// <summary>
		/// Ok goes straight to multiplayer through confirmPurchase; the validity date was already
		/// saved in purchaseSucceeded.
		/// </summary>
		void DoMyWindowPurchaseSucceeded(int windowID) {
				string labelMsg = "You successfully bought\nunlimited App,\ncongratulation!"; 
				TextAnchor oldLabelAlignment = GUI.skin.label.alignment;
				GUI.skin.label.alignment = TextAnchor.UpperCenter;
				GUI.Label(new Rect(0.02f * width, 0.08f * height, 0.4f * width, 0.25f * height), labelMsg);
				if (GUI.Button(new Rect(0.21f * width - (0.115f * width), 0.29f * height, 0.25f * width, 0.1f * height), "Ok")) {
						showModalPurchaseSucceeded = false;		
						confirmPurchase();
				}
				GUI.skin.label.alignment = oldLabelAlignment;
		}

		/// <summary>
		/// Ok after a failed purchase falls back to the video path.
		/// </summary>
		void DoMyWindowPurchaseFailed(int windowID) {
				string labelMsg = "Product purchase failed,\ntransaction canceled."; 
				TextAnchor oldLabelAlignment = GUI.skin.label.alignment;
				GUI.skin.label.alignment = TextAnchor.UpperCenter;
				GUI.Label(new Rect(0.02f * width, 0.08f * height, 0.4f * width, 0.25f * height), labelMsg);
				if (GUI.Button(new Rect(0.21f * width - (0.115f * width), 0.29f * height, 0.25f * width, 0.1f * height), "Ok")) {
						showModalPurchaseFailed = false;
						processPurchaseRestore = false;
						confirmFailedPurchase();
				}
				GUI.skin.label.alignment = oldLabelAlignment;
		}

		/// <summary>
		/// Ok only closes the dialog; no scene is loaded.
		/// </summary>
		void DoMyWindowPurchaseRestored(int windowID) {
				string labelMsg = "You successfully\nrestored unlimited App,\ncongratulation!"; 
				TextAnchor oldLabelAlignment = GUI.skin.label.alignment;
				GUI.skin.label.alignment = TextAnchor.UpperCenter;
				GUI.Label(new Rect(0.02f * width, 0.08f * height, 0.4f * width, 0.25f * height), labelMsg);
				if (GUI.Button(new Rect(0.21f * width - (0.115f * width), 0.29f * height, 0.25f * width, 0.1f * height), "Ok")) {
						showModalPurchaseRestored = false;
						processPurchaseRestore = false;
				}
				GUI.skin.label.alignment = oldLabelAlignment;
		}

		void DoMyWindowNonePurchaseRestored(int windowID) {
				string labelMsg = "You did not buy\nunlimited App yet."; 
				TextAnchor oldLabelAlignment = GUI.skin.label.alignment;
				GUI.skin.label.alignment = TextAnchor.UpperCenter;
				GUI.Label(new Rect(0.02f * width, 0.08f * height, 0.4f * width, 0.25f * height), labelMsg);
				if (GUI.Button(new Rect(0.21f * width - (0.115f * width), 0.29f * height, 0.25f * width, 0.1f * height), "Ok")) {
						showModalNonePurchaseRestored = false;
						processPurchaseRestore = false;
				}
				GUI.skin.label.alignment = oldLabelAlignment;
		}

		/// <summary>
		/// If no ad is ready, unlocks at once. A Valid of "1/10/2000" always plays a video. Without
		/// billing, a paid record unlocks and otherwise a video plays. With billing, a paid record
		/// also needs a current one-month period; otherwise the inventory query's callbacks
		/// continue the flow. Example: Valid "1/1/2000" with billing makes isDonePayment false, so
		/// queryInventory runs.
		/// </summary>
		void processUnlockMultiplayer()
		{
				if (!isPromotedAppVideo() || !Advertisement.isReady()) {
						unlockMultiPlayer();
						return;
				}

				if (isVideoForever()) {
						isUnlockingMP = true;
						playPromoVideo();
						return;
				}
			
				if (!isBilling) {
						if (isDonePayment()) {
								unlockMultiPlayer();
						} else {
								isUnlockingMP = true;
								playPromoVideo();
						}
				} else {
						if (isDonePayment() && checkPaymentPeriod()) {
								unlockMultiPlayer();
						} else {
								isUnlockingMP = true;
								GoogleIAB.queryInventory(inventorySkus);
						} 
				}
		}

		bool isPromotedAppVideo()
		{
				// Returns a constant, so the first check in processUnlockMultiplayer depends only
				// on ad readiness.
				return true;
		}

		void playPromoVideo()
		{
				// Finished: if Valid is "1/2/2000", the token's discount counter goes up by one to
				// at most 2 and is saved (1 becomes 2, 2 stays 2); then multiplayer loads. Skipped
				// returns to the menu by clearing both flags. Any other result still unlocks.
				Advertisement.Show(null, new ShowOptions { pause = true, resultCallback = result => {
						switch (result) {
						case ShowResult.Finished:
								{
										PlayerData playerData = playerStore.Data;
										if (playerData.Valid == "1/2/2000") {
												int discountQuantity = Singleton<Factory>.Instance.getDiscountCounterFromToken(playerData.DataToken);
												if (discountQuantity < 2) {
														discountQuantity += 1;
														playerStore.saveDataToken(Singleton<Factory>.Instance.getDiscountDataToken(discountQuantity));
												}
										}
	
										unlockMultiPlayer();
										break;
								}
						case ShowResult.Skipped:
								isUnlockingMP = false;
								enforceMenuOff = false;
								break;
						default:
								unlockMultiPlayer();
								break;
				}
				}});
		}

		void unlockMultiPlayer()
		{
				// Clears the unlocking label and resets invitations before loading the multiplayer
				// scene.
				isUnlockingMP = false;
				GameControllerMultiPlayer.resetInvitations();
				Application.LoadLevel("MainMultiPlayer");
		}
	
		void buyAppDiscount0()
		{
				// Only starts the store purchase; the outcome arrives through purchaseSucceeded or
				// purchaseFailed.
				GoogleIAB.purchaseProduct(inventorySkus[0]);	
		}

		void buyAppDiscount1()
		{
				GoogleIAB.purchaseProduct(inventorySkus[1]);	
		}

		void buyAppDiscount2()
		{
				GoogleIAB.purchaseProduct(inventorySkus[2]);	
		}

		void userCanceledPurchase()
		{
				playPromoVideo();	
		}

		void confirmPurchase()
		{
				unlockMultiPlayer();
		}

		void confirmFailedPurchase()
		{
				playPromoVideo();
		}

		bool isDonePayment()
		{
				string valid = playerStore.Data.Valid;
				// Any value other than these three, even one that isn't a date, counts as paid.
				if (valid != "1/1/2000" && valid != "1/2/2000" && valid != "1/10/2000") {
						return true;
				}
				return false;
		}

		/// <summary>
		/// Valid is parsed with the current culture. A date D counts from D up to but not including
		/// D plus one month, compared with local time.
		/// </summary>
		bool checkPaymentPeriod()
		{
				if (!isDonePayment()) {
						return false;
				}
				PlayerData playerData = playerStore.Data;
				DateTime periodDate;
				if (!DateTime.TryParse (playerData.Valid, out periodDate)) {
						return false;
				}

				DateTime periodDateEnd = periodDate.AddMonths(1);
				DateTime now = DateTime.Now;

				int compareDates1 = DateTime.Compare(periodDate, now);
				int compareDates2 = DateTime.Compare(periodDateEnd, now);
    
				if (compareDates1 <= 0 && compareDates2 > 0) {
						return true;
				}
				return false;
		}

		bool isVideoForever()
		{
				PlayerData playerData = playerStore.Data;
				// This exact value keeps the player on videos regardless of billing.
				if (playerData.Valid == "1/10/2000") {
						return true;
				}
				return false;
		}

		// here you can set up listeners to catch everything you need from the helper
		void billingSupported()
		{
				// Turns off plugin logging and enables automatic signature verification for
				// purchases.
				isBilling = true;
				GoogleIAB.enableLogging(false);
				GoogleIAB.setAutoVerifySignatures(true);
		}

		void billingNotSupported( string error )
		{
				isBilling = false;
		}

		void queryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> inventory)
		{
				bool isPurchasedWithToken = false;
				// Any purchase in the Purchased state saves now as the new validity date, which
				// starts a fresh one-month period, and unlocks.
				foreach (GooglePurchase purchase in purchases) {
						if (purchase.purchaseState == GooglePurchase.PurchaseState.Purchased) {
								isPurchasedWithToken = true;
								break;
						}
				}
				if (isPurchasedWithToken) {
						playerStore.saveValidityDate(DateTime.Now);
						unlockMultiPlayer();
						return;
				}
				// With an empty inventory nothing can be offered, so a paid record unlocks and
				// otherwise a video plays.
				if (inventory.Count == 0) {
						if (isDonePayment()) {
								unlockMultiPlayer();
						} else {
								playPromoVideo();
						}
						return;
				}

				// If the first SKU is listed, its price is stored and the first buy dialog opens;
				// otherwise the same paid-or-video fallback applies.
				if (inventoryContainsProduct(inventory, inventorySkus[0], out productPrice)) {
						showModalBuyApp1 = true;
						return;
				}
				if (isDonePayment()) {
						unlockMultiPlayer();
				} else {
						playPromoVideo();
				}
		}

		/// <summary>
		/// Linear search that stops at the first matching product id; with no match it returns
		/// false and an empty price.
		/// </summary>
		bool inventoryContainsProduct(List<GoogleSkuInfo> inventory, string sku, out string price)
		{
				bool retval = false;
				price = string.Empty;
				foreach (GoogleSkuInfo skuInfo in inventory) {
						if( skuInfo.productId == sku) {
								retval = true;
								price = skuInfo.price;
								break;
						}
				}
				
				return retval;
		}

		void queryInventoryFailed(string error)
		{
				// Clearing isBilling makes later Multi Player presses skip the store query for the
				// rest of this menu's lifetime.
				isBilling = false;

				if (isDonePayment()) {
						unlockMultiPlayer();
				} else {
						playPromoVideo();
				}
		}

		void purchaseSucceeded(GooglePurchase purchase)
		{
				// Records now as Valid before showing the success modal; multiplayer loads only
				// after Ok.
				playerStore.saveValidityDate(DateTime.Now);
				showModalPurchaseSucceeded = true;
		}

		void purchaseFailed(string error, int errCode)
		{
				// Shows the same failure modal for every error and code.
				showModalPurchaseFailed = true;
		}

		void checkSinglePlayerIsFinished()
		{
				// A finished saved game is reset to a fresh score, and the menu is hidden before
				// moving on. Without a ready ad, or with a paid record, it unlocks directly;
				// otherwise a video plays.
				PlayerScore score = playerStore.Data.Score;
				if (score.isGameFinished()) {
						playerStore.saveScore(new PlayerScore());
						enforceMenuOff = true;
						if (!Advertisement.isReady() || isDonePayment()) {
								unlockMultiPlayer();
						} else {
								isUnlockingMP = true;
								playPromoVideo();
						}
				}
		}
}
