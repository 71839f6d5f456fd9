/*
 * Runs a barcode-scanning minigame screen. Start requests the product (EAN) list from the
 * DownloadManager. The download callback shuffles the list, keeps up to PRODUCT_COUNT entries and
 * hands them to the product pager. A dictionary records which entities have been scanned. Picking
 * a product opens the barcode scanner, and a matching code marks that product scanned, pays out
 * currency and returns to the pager. The visibility setters switch between the pager, country
 * select, scanner, slot machine and code-hunter panel by making the pager's active state the
 * opposite of the shown panel. Handlers are removed before being added, so repeated initialisation
 * does not register them twice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using ZXing;

public class UIScanController : MonoBehaviour
{
	/// <summary>
	/// Upper bound on products kept after shuffling; Take returns fewer if the download delivers
	/// fewer, e.g. 5 entities give 5 buttons.
	/// </summary>
	public const int PRODUCT_COUNT = 9;
	/// <summary>
	/// Passed to OpenCodeHunter for pager ids 0 to 3 when the code hunter is enabled; it also
	/// serves as the Options key for the stored last-used ticks.
	/// </summary>
	public const string CODEHUNTER_DEBUG_CODE = "0000000000";
 	public List<Sprite> BG_List = new List<Sprite>();
  
	[SerializeField]
	private UIProductPager 		m_ProductPager;

	[SerializeField]
	private UICountrySelect   	m_CountrySelect;

	[SerializeField]
	private UICodeHunterPanel 	m_CodeHunterPanel;

	/// <summary>
	/// Null until OnEANDownloadEvent runs, and null again after ClearAll; CurrentInfo indexes it
	/// without checks.
	/// </summary>
	private List<EANEntity>		m_Infos;
	/// <summary>
	/// Set from the clicked pager button id; it indexes both m_Infos and the pager, so both must
	/// list products in the same order.
	/// </summary>
	private int 				m_CurrentIndex;
	/// <summary>
	/// Count of matching scans this session; it is shown on the pager, and a non-zero value makes a
	/// country change ask for confirmation first.
	/// </summary>
	private int 				m_NumberOfScannedItems;
	/// <summary>
	/// Incremented on matching scans of fair/bio items and reset to zero in InitProductPager.
	/// </summary>
	private int 				m_NumberOfFairBioItems;

	public UISlotMachine		SlotMachine;

	private Image 				m_BG;

	/// <summary>
	/// Holds a false entry for every downloaded entity, including those dropped by the shuffle;
	/// WaitAndActivateProductSelect sets the scanned one to true.
	/// </summary>
	private Dictionary<EANEntity, bool> m_ScannedMap;

	private const string NAME_TEXTURES = "Debug_0";
	
	/// <summary>
	/// Milliseconds from m_StartTimeDownload to the download callback, logged as a timing in
	/// InitProductPager.
	/// </summary>
	private long m_DownloadTime;
	private DateTime m_StartTimeDownload;
	
	/// <summary>
	/// Milliseconds from picking a product to a recognized barcode; it is measured for both
	/// matching and non-matching codes.
	/// </summary>
	private long m_ScanTime;
	private DateTime m_StartTimeScan;

	/// <summary>
	/// Looked up on every access with includeInactive true, so the scanner UI is found while
	/// hidden.
	/// </summary>
	private UIBarcode 		BarcodeUi 		{ get { return GetComponentInChildren<UIBarcode>(true); } }
	/// <summary>
	/// Valid only while m_Infos is non-null and m_CurrentIndex is in range.
	/// </summary>
	public EANEntity		CurrentInfo 	{ get { return m_Infos[m_CurrentIndex]; } }

	private void Start()
	{
		// Removing the handler first keeps a second Start-style initialisation from duplicating
		// it; InitProductPager adds it later.
		BarcodeUi.Scanner.OnBarcodeRecognized -= OnBarcodeRecognized;

		m_StartTimeDownload = DateTime.Now;
		
		// Runs before the download and uses the serialized m_ProductPager, so that reference must
		// already be assigned.
		InitCountrySelect();
		
		UpdateEANList();

		m_NumberOfScannedItems = 0;

		// Takes the first active Image among the children as the background and replaces its
		// sprite with the market screenshot, pivoted at bottom-left (Vector2.zero).
		m_BG = GetComponentsInChildren<Image>()[0];
		Texture2D texture = Singleton<SceneLoader>.GetInstance().MarktScreenShot;
		var newSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
		m_BG.sprite = newSprite;

		Singleton<TrackingManager>.GetInstance().LogScreen(ScreenName.SCANNER);

		Singleton<AchievableManager>.GetInstance().OnTrophyAchievedEvent -= this.OnTrophyAchievedEvent;
		Singleton<AchievableManager>.GetInstance().OnTrophyAchievedEvent += this.OnTrophyAchievedEvent;

		m_CodeHunterPanel.OnCloseButtonClick -= OnCodeHunterCloseButtonClick;
		m_CodeHunterPanel.OnCloseButtonClick += OnCodeHunterCloseButtonClick;
		m_CodeHunterPanel.OnHelpButtonClick -= OnCodeHunterHelpButtonClick;
		m_CodeHunterPanel.OnHelpButtonClick += OnCodeHunterHelpButtonClick;
		m_CodeHunterPanel.OnRewardDialogClicked -= OnCodeHunterReward;
		m_CodeHunterPanel.OnRewardDialogClicked += OnCodeHunterReward;

		Singleton<AchievableManager>.GetInstance().OnQuestAchievedEvent -= OnQuestAchievedEvent;
		Singleton<AchievableManager>.GetInstance().OnQuestAchievedEvent += OnQuestAchievedEvent;
		
		// m_Infos is only non-null here if the download callback already ran; in that case the
		// pager is initialised a second time.
		if (m_Infos != null)
			InitProductPager();
	}
	
	/// <summary>
	/// Null checks on the singleton instances guard every unsubscription; OnDetroy then removes the
	/// scanner handler.
	/// </summary>
	public void OnDestroy()
	{
		if(Singleton<KeyboardManager>.GetInstance() != null)
		{
			Singleton<KeyboardManager>.GetInstance().OnBackPressedEvent -= OnBackPressedEvent;
		}
		if(Singleton<AchievableManager>.GetInstance() != null)
		{
			Singleton<AchievableManager>.GetInstance().OnTrophyAchievedEvent -= this.OnTrophyAchievedEvent;
			Singleton<AchievableManager>.GetInstance().OnQuestAchievedEvent -= OnQuestAchievedEvent;
		}
		OnDetroy();
	}

	private void UpdateEANList()
	{
		// The progress lambda forwards download progress to the scene loader; the result arrives
		// in OnEANDownloadEvent.
		Singleton<DownloadManager>.GetInstance().StartDownload<EanDownloader>(OnEANDownloadEvent, (Downloader<object> downloader, float progress) =>
		{
			Singleton<SceneLoader>.GetInstance().SetProgress(progress);
		});
	}

	private void OnTrophyAchievedEvent(AchievableEntity trophy)
	{
		MarketObserver.OnTrophyAchievedEvent(trophy);
	}

	/// <summary>
	/// Rebuilds all product state from a finished download. Only a FAILED event with an empty
	/// payload aborts: the slot machine and pager are hidden and an error dialog leads back to the
	/// market. A FAILED event with entries still continues, casts the payload to EANEntity[] and
	/// logs DOWNLOADFAIL. For example, 30 entities give 30 false map entries and 9 pager products.
	/// </summary>
	private void OnEANDownloadEvent(Downloader<object> downloader, object[] payload, DownloadEvent e)
	{
		ClearAll();
		
		m_Infos = new List<EANEntity>();
		m_ScannedMap = new Dictionary<EANEntity, bool>();
		// Re-fetched from the active children, replacing whatever reference the field held before.
		m_ProductPager = GetComponentInChildren<UIProductPager>();

		if (e == DownloadEvent.FAILED && payload.NullOrEmpty())
		{
			SlotMachine.IsActive = false;
			SetProductSelectVisibility(false);
			Scenes.HideLoader();
			ShowEANErrorDialog();
			return;
		}
		
		m_DownloadTime = (long) (DateTime.Now - m_StartTimeDownload).TotalMilliseconds;

		(payload as EANEntity[]).ToList().ForEach(ean =>
		{
			m_Infos.Add(ean);
		});
		
		m_Infos.ForEach(entity =>
		{
			SetItemScanned(entity, false);
		});

		// Shuffling before Take picks a random subset each download, not the first nine.
		m_Infos = m_Infos.Shuffle().Take(PRODUCT_COUNT).ToList();

		Singleton<TrackingManager>.GetInstance().LogEvent(TrackingCategory.SCANNER, e == DownloadEvent.SUCCESS ? TrackingAction.DOWNLOADSUCCESS : TrackingAction.DOWNLOADFAIL);
		InitProductPager();
	}

	/// <summary>
	/// Hides the slot machine, wires pager, slot machine, scanner and back-key handlers, and resets
	/// the counters and index. It then refreshes pager content and starts the help/tutorial chain.
	/// It finishes by hiding the loader.
	/// </summary>
	private void InitProductPager()
	{
		// SetSlotMachineVisibility returns early when the machine is already inactive, so music
		// only cross-fades if it was open.
		SetSlotMachineVisibility(false);
		
		m_ProductPager.Init();
		m_ProductPager.OnBonusButtonClick -= BonusButtonClicked;
		m_ProductPager.OnBonusButtonClick += BonusButtonClicked;
		m_ProductPager.OnCountrySelectOpened -= OnCountrySelectOpened;
		m_ProductPager.OnCountrySelectOpened += OnCountrySelectOpened;
		SlotMachine.OnClickEvent -= OnSlotMachineClick;
		SlotMachine.OnClickEvent += OnSlotMachineClick;
		SlotMachine.OnInsufficientCoinEvent -= OnInsufficientCoinsEvent;
		SlotMachine.OnInsufficientCoinEvent += OnInsufficientCoinsEvent;
		
		m_ProductPager.InitButtons(m_Infos);
		m_NumberOfScannedItems = 0;
		m_NumberOfFairBioItems = 0;
		m_ProductPager.UpdateAmountScanned(0);

		ActivateProductSelect();
		BarcodeUi.Scanner.OnBarcodeRecognized -= this.OnBarcodeRecognized;
		BarcodeUi.Scanner.OnBarcodeRecognized += this.OnBarcodeRecognized;
		BarcodeUi.OnBarcodeScannerClosed -= OnBarcodeScannerClosed;
		BarcodeUi.OnBarcodeScannerClosed += OnBarcodeScannerClosed;

		m_CurrentIndex = 0;

		m_ProductPager.UpdateContent(m_Infos, m_ScannedMap);
		SetCountrySelectVisibility(false);
		SetProductSelectVisibility(true);
		Action triggerBarcodeTutorial = () =>
		{
			Singleton<AchievableManager>.GetInstance().Increment(AchievableTag.TUTORIAL_QUEST_BARCODE_SCAN, 1, autoSubmit: false);
		};

		Action validateCodeHunter = () =>
		{
			if (Singleton<GameManager>.GetInstance().UseCodeHunter && LanguageManager.GetInstance().Language == Language.PT)
			{
				Help.GetInstance().Validate(this, HelpTag.CODE_HUNTER, delay: 0.5f);
			}
			else
			{
				triggerBarcodeTutorial();
			}
		};

		// With coins, the PREMIUM_GOODS_5 help comes first, and closing it leads to the
		// code-hunter help (code hunter on and language PT) or else to the barcode tutorial
		// increment. In that coin path the code-hunter help has no callback, so the tutorial
		// increment is skipped. Without coins, the code-hunter help (same condition) or the
		// increment comes directly, and closing that help triggers the increment.
		if (CashManager.GetInstance().GetValue(Currency.COINS) > 0)
		{
			Help.GetInstance().Validate(this, HelpTag.PREMIUM_GOODS_5, (dialog, id) =>
			{
				validateCodeHunter();
			}, 0.5f);
		}
		else
		{
			if (Singleton<GameManager>.GetInstance().UseCodeHunter && LanguageManager.GetInstance().Language == Language.PT)
			{
				Help.GetInstance().Validate(this, HelpTag.CODE_HUNTER, (dialog, id) =>
				{
					triggerBarcodeTutorial();
				}, 0.5f);
			}
			else
			{
				triggerBarcodeTutorial();
			}
		}

		Singleton<TrackingManager>.GetInstance().LogTiming(TimingCategoy.SCANNER, TimingName.DOWNLOADTIME, m_DownloadTime);

		Singleton<KeyboardManager>.GetInstance().OnBackPressedEvent -= OnBackPressedEvent;
		Singleton<KeyboardManager>.GetInstance().OnBackPressedEvent += OnBackPressedEvent;
		Scenes.HideLoader();
	}

	/// <summary>
	/// Sets up the country button on the pager and the country selector, whose close event feeds
	/// OnCountrySelectClosed.
	/// </summary>
	private void InitCountrySelect()
	{
		m_ProductPager.InitCountryButton();
		m_CountrySelect = GetComponentInChildren<UICountrySelect>(true);
		m_CountrySelect.Init();
		m_CountrySelect.OnCountrySelectClosed -= OnCountrySelectClosed;
		m_CountrySelect.OnCountrySelectClosed += OnCountrySelectClosed;
	}

	/// <summary>
	/// Handles the device back key in priority order. It is ignored while the slot reels run,
	/// closes the slot machine to the market, closes the scanner, or cancels country selection with
	/// the current code, which counts as unchanged. Otherwise it passes id -1, which
	/// OnProductButtonClicked treats as leaving to the market.
	/// </summary>
	private void OnBackPressedEvent()
	{
		if (SlotMachine.IsActive && SlotMachine.SlotsRunning)
		{
			//Do not let them interrupt slot machine
			return;
		}

		if (SlotMachine.IsActive)
		{
			OnSlotMachineClick((int) IconAction.ICON_BACK);
		}
		else if (BarcodeUi.IsActive)
		{
			OnBarcodeScannerClosed();
		}
		else if (m_CountrySelect.IsActive)
		{
			OnCountrySelectClosed(LanguageManager.GetInstance().CountryCode);
		}
		else
		{
			OnProductButtonClicked(-1);
		}
	}
	
	private void OnCountrySelectOpened()
	{
		SetCountrySelectVisibility(true);
	}

	/// <summary>
	/// Keeps the chosen country until the confirmation dialog answers.
	/// </summary>
	private CountryCode m_TmpCountryCode;

	
	/// <summary>
	/// The same code only closes the selector. A new code reloads at once when nothing has been
	/// scanned. After scans, a dialog asks first, and its positive button calls ChangeCountry with
	/// m_TmpCountryCode. The selector is hidden in every case.
	/// </summary>
	private void OnCountrySelectClosed(CountryCode code)
	{
		bool changedCountry = LanguageManager.GetInstance().CountryCode != code;
		
		m_TmpCountryCode = code;

		if (changedCountry)
		{
			if (m_NumberOfScannedItems > 0)
			{
				Singleton<DialogManager>.GetInstance().CreateDualDialog(LanguageManager.GetInstance().GetString("dialog_barcodegame_title"), LanguageManager.GetInstance().GetString("ui_country_dialog"),
					UIDialogDual.MODE_DUAL, SoundTag.FX_UI_NOTIFICATION_ERROR, "Textures/UI/ui_icon_dialog_question", CountryChangeDialogClicked, true, true);
			}
			else
			{
				ChangeCountry(code);
			}
		}
				
		SetCountrySelectVisibility(false);
	}

	/// <summary>
	/// Resets the download timer before the reload so the logged download time covers the new
	/// country's list.
	/// </summary>
	private void ChangeCountry(CountryCode code)
	{
		Scenes.ShowLoader();
		m_StartTimeDownload = DateTime.Now;
		LanguageManager.GetInstance().SetCountryCode(code);
		m_ProductPager.UpdateCountryButton(LanguageManager.GetInstance().CountryCode);
		StartCoroutine(ClearAndReloadEans());
		
		Singleton<TrackingManager>.GetInstance().LogEvent(TrackingCategory.SCANNER, TrackingAction.CHANGECOUNTRY, TrackingLabel.COUNTRYCODE, CustomDimension.COUNTRYCODE, ((int)LanguageManager.GetInstance().CountryCode).ToString());
	}

	/// <summary>
	/// Waits one fixed update before clearing and an end of frame after it. UpdateEANList is called
	/// by name through Invoke 0.5 s later, so renaming that method breaks the reload without a
	/// compile error.
	/// </summary>
	private IEnumerator ClearAndReloadEans()
	{
		yield return new WaitForFixedUpdate();
		ClearAll();
		yield return new WaitForEndOfFrame();
		Invoke("UpdateEANList", 0.5f);
	}

	/// <summary>
	/// Only the positive and negative button ids are handled; other ids do nothing.
	/// </summary>
	private void CountryChangeDialogClicked(UIDialog dialog, int id)
	{
		switch(id)
		{
			case (int) ButtonClickStyle.POSITIVE_BUTTON:
				ChangeCountry(m_TmpCountryCode);
				break;
			case (int) ButtonClickStyle.NEGATIVE_BUTTON:
				ClearSelection();
				break;
		}
	}

	/// <summary>
	/// Keeps the country selector and the pager mutually exclusive; centering runs only when
	/// showing.
	/// </summary>
	private void SetCountrySelectVisibility(bool visible)
	{
		m_CountrySelect.IsActive = visible;
		m_ProductPager.IsActive = !visible;

		if (visible)
		{
			m_CountrySelect.CenterSelected();
		}
	}

	private void SetBarcodeUIVisibility(bool visible)
	{
		BarcodeUi.IsActive = visible;
		m_ProductPager.IsActive = !visible;
	}

	/// <summary>
	/// The code-hunter panel and the pager are shown opposite to each other.
	/// </summary>
	private void SetCodeHunterVisibility(bool visible)
	{
		m_CodeHunterPanel.SetVisible(visible);
		SetProductSelectVisibility(!visible);
	}

	public void OnInsufficientCoinsEvent()
	{
		Singleton<GameManager>.GetInstance().LoadMarket();
	}

	/// <summary>
	/// Inserts or overwrites one flag; m_ScannedMap must be non-null, so it cannot be called
	/// between ClearAll and the next download.
	/// </summary>
	private void SetItemScanned(EANEntity key, bool value)
	{
		if (m_ScannedMap.ContainsKey(key))
		{
			m_ScannedMap[key] = value;
		}
		else
		{
			m_ScannedMap.Add(key, value);
		}
	}

	private IEnumerator InitPagerRoutine()
	{
		yield return new WaitForEndOfFrame();
	}

	/// <summary>
	/// Returns early when SlotMachine exists and is already in the requested state. Opening plays
	/// the open sound, cross-fades to gambling music and activates the machine, while closing
	/// cross-fades back to market music. The pager takes the opposite state.
	/// </summary>
	public void SetSlotMachineVisibility(bool visible)
	{
		if(SlotMachine && visible == SlotMachine.IsActive)
			return;
		
		if(visible)
		{
			Singleton<SoundManager>.GetInstance().Play(SoundTag.FX_MINIGAME_OPEN_GAMBLER);
			
			Singleton<SoundManager>.GetInstance().PlayCrossFade(SoundTag.MUSIC_MINIGAME_GAMBLING, true);
			
			SlotMachine.Activate();
		}
		else
		{
			Singleton<SoundManager>.GetInstance().PlayCrossFade(SoundTag.MUSIC_MARKET, true);
		}
		
		SlotMachine.IsActive = visible;
		m_ProductPager.IsActive = !visible;
	}

	/// <summary>
	/// Ignored while the pager reference is null; showing also refreshes the coin display.
	/// </summary>
	public void SetProductSelectVisibility(bool visible)
	{
		if (m_ProductPager == null)
			return;

		m_ProductPager.IsActive = visible;
		
		if (visible)
		{
			m_ProductPager.UpdateCoins();
		}
	}

	/// <summary>
	/// Only the back icon is handled: it logs how many times the machine was played and loads the
	/// market.
	/// </summary>
	public void OnSlotMachineClick(int id)
	{
		switch (id)
		{
			case (int) IconAction.ICON_BACK:
				Debug.Log ("OnSlotMachineClick");
				Singleton<TrackingManager>.GetInstance().LogEvent(TrackingCategory.SLOTMACHINE, TrackingAction.PLAYED, TrackingLabel.COINS, SlotMachine.Played);
				Singleton<GameManager>.GetInstance().LoadMarket();	
				break;
		}
	}

	public void BonusButtonClicked()
	{
		Debug.Log("OnBonusbuttonClicked");
		SetSlotMachineVisibility(true);
	}

	/// <summary>
	/// Closing the scanner without a match returns to the pager with no reward and logs an abort.
	/// </summary>
	private void OnBarcodeScannerClosed()
	{
		ActivateProductSelect();
  		Singleton<TrackingManager>.GetInstance().LogEvent(TrackingCategory.SCANNER, TrackingAction.SCANABORT);
	}

	/// <summary>
	/// The default null just returns to the pager, and an entity marks it scanned and pays out; the
	/// work is deferred to the end of the frame.
	/// </summary>
	public void ActivateProductSelect(EANEntity currentInfo = null)
	{
		 StartCoroutine(WaitAndActivateProductSelect(currentInfo));
	}

	private IEnumerator WaitAndActivateProductSelect(EANEntity currentInfo)
	{
		yield return new WaitForEndOfFrame();
		SetBarcodeUIVisibility(false);
		
		m_ProductPager.OnClickEvent -= this.OnProductButtonClicked;
		m_ProductPager.OnClickEvent += this.OnProductButtonClicked;

		// Each match pays 1 coin, and fair/bio items add 1 GARDEREN_POINTS; the shown scanned
		// count follows m_NumberOfScannedItems.
		if (currentInfo != null)
		{
			SetItemScanned(currentInfo, true);
			m_NumberOfScannedItems++;

			CashManager.GetInstance().DoTransaction(Currency.COINS, 1, false);

			if (currentInfo.IsFairBio)
			{
				CashManager.GetInstance().DoTransaction(Currency.GARDEREN_POINTS, 1, false);
			}
			
			m_ProductPager.UpdateAmountScanned(m_NumberOfScannedItems);
		}
		
		m_ProductPager.UpdateContent(m_Infos, m_ScannedMap);
	}

	/// <summary>
	/// A pager entry flagged Disabled at m_CurrentIndex cannot be scanned.
	/// </summary>
	public void ActivateBarcodeScanner()
	{
		if(m_ProductPager[m_CurrentIndex].Disabled)
			return;
		
		StartCoroutine(WaitAndActivateScanner());
	}

	/// <summary>
	/// Hides the pager, waits a second end of frame, then shows the scanner UI and starts scanning
	/// for the pager entry's entity at m_CurrentIndex.
	/// </summary>
	private IEnumerator WaitAndActivateScanner()
	{
		yield return new WaitForEndOfFrame();
		SetProductSelectVisibility(false);
		yield return new WaitForEndOfFrame();

		m_ProductPager.OnClickEvent -= this.OnProductButtonClicked;
		m_ProductPager.OnClickEvent += this.OnProductButtonClicked;
		
		SetBarcodeUIVisibility(true);
		
		BarcodeUi.ActivateScanner(m_ProductPager[m_CurrentIndex].Entity);
	}

	/// <summary>
	/// Compares the recognized code string with CurrentInfo.Code. On a match, the scanner stops,
	/// the reward is queued through ActivateProductSelect and three trophy counters advance. On a
	/// mismatch, an error dialog appears whose click restarts scanning for the same product.
	/// m_StartTimeScan is set only when a product is picked, so a retry's time includes the earlier
	/// attempts.
	/// </summary>
	private void OnBarcodeRecognized(BarcodeEvent barCodeEvent)
	{
		Logger.Log.PRO.PrintDebug("Barcode regognized: " + barCodeEvent.Code + " WantedBarcode: " + CurrentInfo.Code + " Barcodes match: " + (barCodeEvent.Code == CurrentInfo.Code));
		
		m_ScanTime = (long) (DateTime.Now - m_StartTimeScan).TotalMilliseconds;

		if (barCodeEvent.Code == CurrentInfo.Code)
		{
			if (BarcodeUi == null)
				return;
			
			BarcodeUi.DeactivateScanner();
			ActivateProductSelect(CurrentInfo);
			
			if (CurrentInfo.IsFairBio)
			{
				m_NumberOfFairBioItems++;
			}

			Singleton<AchievableManager>.GetInstance().Increment(AchievableTag.TROPHY_TOTAL_BARCODE_SCANS_A, 1f, autoSubmit: false);
			Singleton<AchievableManager>.GetInstance().Increment(AchievableTag.TROPHY_TOTAL_BARCODE_SCANS_B, 1f, autoSubmit: false);
			Singleton<AchievableManager>.GetInstance().Increment(AchievableTag.TROPHY_TOTAL_BARCODE_SCANS_C, 1f, autoSubmit: false);

			Debug.Log("TrackingManager: TrackingAction.SCANSUCCESS");
			Singleton<TrackingManager>.GetInstance().LogEvent(TrackingCategory.SCANNER, TrackingAction.SCANSUCCESS);
		}
		else
		{
			Singleton<TrackingManager>.GetInstance().LogEvent(TrackingCategory.SCANNER, TrackingAction.SCANFAIL);
			BarcodeUi.DeactivateScanner();
			Singleton<DialogManager>.GetInstance().CreateDualDialog(LanguageManager.GetInstance().GetString("dialog_error_title"),
				LanguageManager.GetInstance().GetString("dialog_barcodegame_wrong_product_message"), UIDialogDual.MODE_POSTIVE,
				SoundTag.FX_UI_NOTIFICATION_ERROR, "Textures/UI/ui_icon_dialog_exclamation", OnDialogClick, true, true);
		}
		
		Singleton<TrackingManager>.GetInstance().LogTiming(TimingCategoy.SCANNER, TimingName.PRODUCTSCANTIME, m_ScanTime);
	}

	/// <summary>
	/// Any button restarts the scanner for the same product.
	/// </summary>
	private void OnDialogClick(UIDialog dialog, int id)
	{
		Singleton<Selector>.GetInstance().Clear(playSound: false);
		BarcodeUi.ActivateScanner(CurrentInfo);
	}

	private void OnCodeHunterErrorDialogClicked(UIDialog dialog, int id)
	{
		Singleton<Selector>.GetInstance().Clear(playSound: false);
	}

	/// <summary>
	/// A negative id logs the scanned count and leaves for the market. With the code hunter
	/// enabled, ids 0 to 3 open the code hunter instead of scanning: id 2 opens it, while id 5
	/// scans m_Infos[5]. Without it, every non-negative id scans.
	/// </summary>
	private void OnProductButtonClicked(int id)
	{
		if (id < 0)
		{
			Singleton<TrackingManager>.GetInstance().LogEvent(TrackingCategory.SCANNER, TrackingAction.PLAYED, TrackingLabel.COINS, m_NumberOfScannedItems);
			Singleton<GameManager>.GetInstance().LoadMarket();
		}
		else
		{
			bool useCodeHunter = Singleton<GameManager>.GetInstance().UseCodeHunter;

			if (useCodeHunter)
			{
				if( id >= 0 && id < 4 )
				{
					OpenCodeHunter(CODEHUNTER_DEBUG_CODE);
				}
				else
				{
					m_CurrentIndex = id;
					m_StartTimeScan = System.DateTime.Now;
					ActivateBarcodeScanner();
				}
			}
			else
			{
				m_CurrentIndex = id;
				m_StartTimeScan = System.DateTime.Now;
				ActivateBarcodeScanner();
			}
		}
	}
	
	/// <summary>
	/// Options may store ticks as a string under the ean key. If the date part of those ticks is
	/// later than today, an error dialog is shown and the panel stays closed. A stored date of
	/// today or earlier, or no stored value, opens the panel.
	/// </summary>
	private void OpenCodeHunter(string ean)
	{
		if (Options.GetInstance().HasOption(ean))
		{
			long lastUsedTicks = long.Parse(Options.GetInstance().GetString(ean));
			DateTime availableDate = (new DateTime(lastUsedTicks)).Date;
			if (availableDate > DateTime.Now.Date)
			{
				Debug.Log("TODO: Show Error Dialog");
				Singleton<DialogManager>.GetInstance().CreateDualDialog(LanguageManager.GetInstance().GetString("dialog_error_title"), 
					LanguageManager.GetInstance().GetString("ui_code_hunter_already_used"), UIDialogDual.MODE_POSTIVE,
					SoundTag.FX_UI_NOTIFICATION_ERROR, "Textures/UI/ui_icon_dialog_lukas_sad", 
					OnCodeHunterErrorDialogClicked, true, true);
				return;
			}
		} 
		
		SetCodeHunterVisibility(true);
		m_CodeHunterPanel.Init(ean);
		Singleton<TrackingManager>.GetInstance().LogScreen(ScreenName.CODEHUNTER);
	}

	/// <summary>
	/// The positive button logs the scanned count and loads the market, while the negative one only
	/// clears the selection.
	/// </summary>
	public void ReturnToMarket(UIDialog dialog, int id)
	{
		switch (id)
		{
			case (int) ButtonClickStyle.POSITIVE_BUTTON:
				Singleton<TrackingManager>.GetInstance().LogEvent(TrackingCategory.SCANNER, TrackingAction.PLAYED, TrackingLabel.COINS, m_NumberOfScannedItems);
				Singleton<GameManager>.GetInstance().LoadMarket();
				break;
			case (int) ButtonClickStyle.NEGATIVE_BUTTON:
				ClearSelection();
				break;
		}
	}

	private void ClearSelection()
	{
		Singleton<Selector>.GetInstance().Clear(playSound: false);
	}

	/// <summary>
	/// Called from OnDestroy to detach the scanner's recognition handler.
	/// </summary>
	public void OnDetroy()
	{
		BarcodeUi.Scanner.OnBarcodeRecognized -= OnBarcodeRecognized;
	}

	/// <summary>
	/// The dialog's only button loads the market.
	/// </summary>
	private void ShowEANErrorDialog()
	{
		Singleton<DialogManager>.GetInstance().CreateDualDialog(LanguageManager.GetInstance().GetString("dialog_ean_error_title"),
			LanguageManager.GetInstance().GetString("dialog_ean_error_message"), UIDialogDual.MODE_POSTIVE,
			SoundTag.FX_UI_OPEN, "Textures/UI/ui_icon_dialog_exclamation", (d, id) =>
			{
				Singleton<GameManager>.GetInstance().LoadMarket();
			}, false, true);
	}

	private void OnCodeHunterCloseButtonClick()
	{
		SetCodeHunterVisibility(false);
	}

	private void OnCodeHunterHelpButtonClick()
	{
		Debug.Log("Not implemented: OnCodeHunterHelpButtonClick");
	}

	/// <summary>
	/// A collected reward closes the panel and refreshes the coin display.
	/// </summary>
	private void OnCodeHunterReward()
	{
		SetCodeHunterVisibility(false);
		m_ProductPager.UpdateCoins();
	}

	/// <summary>
	/// Drops the product list and scanned map and resets the index to 0. It clears the pager, then
	/// forces a garbage collection and unloads unused assets. Until the next download rebuilds
	/// them, CurrentInfo and SetItemScanned cannot be used.
	/// </summary>
	private void ClearAll()
	{
		if (m_Infos != null)
		{
			m_Infos.ForEach(info => info = null);
		}

		m_Infos = null;
		m_CurrentIndex = 0;
		m_ScannedMap = null;
		m_ProductPager.Clear();

		GC.Collect();
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Quest awaiting its reward dialog; OnQuestRewardDialogClick clears it.
	/// </summary>
	private QuestEntity m_PendingQuest;

	/// <summary>
	/// PENDING stores the quest and shows its reward dialog after 0.5 s, and DONE logs the current
	/// quest's id.
	/// </summary>
	private void OnQuestAchievedEvent(QuestEntity quest, int type)
	{
		if (type == (int) AchievableStatus.PENDING)
		{
			m_PendingQuest = quest;
			ShowQuestRewardDialogDelayed();
		}

		if (type == (int) AchievableStatus.DONE)
		{
			Singleton<TrackingManager>.GetInstance().LogEvent(TrackingCategory.QUEST, TrackingAction.DONE, TrackingLabel.QUESTID, CustomDimension.QUESTID, Singleton<AchievableManager>.GetInstance().CurrentQuest.ResId.ToString());
		}
	}

	/// <summary>
	/// A positive delay goes through Invoke by name, which reaches the parameterless overload
	/// below, and a delay of zero or less shows the dialog at once.
	/// </summary>
	private void ShowQuestRewardDialogDelayed(float delay = 0.5f)
	{
		if (delay > 0)
		{
			Invoke("ShowQuestRewardDialog", delay);
		}
		else
		{
			ShowQuestRewardDialog(m_PendingQuest);
		}
	}

	/// <summary>
	/// Lets other code queue a quest's reward dialog the same way a PENDING event does.
	/// </summary>
	public void ShowQuestRewardDialogDelayed(QuestEntity quest, float delay = 0.5f)
	{
		m_PendingQuest = quest;
		ShowQuestRewardDialogDelayed(delay);
	}

	private void ShowQuestRewardDialog(QuestEntity quest)
	{
		Singleton<DialogManager>.GetInstance().CreateRewardDialog(quest, OnQuestRewardDialogClick, false);
	}

	/// <summary>
	/// After the reward dialog, the next quest is advanced only if the quest is no longer pending,
	/// is a tutorial and is still the current quest. The stored quest is always cleared.
	/// </summary>
	private void OnQuestRewardDialogClick(UIDialog dialog, int id)
	{
		if(m_PendingQuest == null)
			return;

		if (!m_PendingQuest.IsPending && m_PendingQuest.IsTutorial && Singleton<AchievableManager>.GetInstance().CurrentQuest == m_PendingQuest)
		{
			Singleton<AchievableManager>.GetInstance().NextQuest();
			ValidateNewQuestDialog();
		}
		m_PendingQuest = null;
	}

	/// <summary>
	/// Only a tutorial quest gets an introduction dialog.
	/// </summary>
	private void ValidateNewQuestDialog()
	{
		var nextQuest = Singleton<AchievableManager>.GetInstance().CurrentQuest;

		if (nextQuest.IsTutorial)
		{
			Singleton<DialogManager>.GetInstance().CreateQuestDialog(nextQuest, OnNewQuestDialogClick, false);
		}
	}

	private void OnNewQuestDialogClick(UIDialog dialog, int id)
	{
	}

	/// <summary>
	/// Parameterless so Invoke, which calls by name without arguments, can show the stored pending
	/// quest.
	/// </summary>
	private void ShowQuestRewardDialog()
	{
		ShowQuestRewardDialog(m_PendingQuest);
	}
}
