/*
 * Runs a three-slide story intro in which each step swaps the localized text, shows or hides the
 * back button, switches the next button's sprite to a check on the last slide, fires an animator
 * trigger and logs the slide to tracking. Tapping next on slide 3 instead stores an option flag as
 * false, disables the button and, after a sound and a short delay, loads the default market.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Intro : MonoBehaviour
{
    private const string TRIGGER_NEXT_SLIDE = "NextSlide";
    private const string TRIGGER_PREVIOUS_SLIDE = "PreviousSlide";

    public Button NextButton;
    public Button PreviousButton;
    public Text Text;
    public Image NextButtonImage;
    public Sprite CheckSprite;
    public Sprite NextSprite;
    public Animator Animator;
    /// <summary>
    /// Slide number, kept between 1 and 3 by NextSlide and PreviousSlide.
    /// </summary>
    private int mCurrentSlide = 1;

    private void Start()
    {
        Scenes.HideLoader(0);
        // Clearing first leaves each button with only this handler, so a tap triggers a single
        // slide change.
        NextButton.onClick.RemoveAllListeners();
        NextButton.onClick.AddListener(NextSlide);
        PreviousButton.onClick.RemoveAllListeners();
        PreviousButton.onClick.AddListener(PreviousSlide);
        SetText();
        CheckPreviousButton();
        CheckNextButton();
        Singleton<SoundManager>.GetInstance().PlayCrossFade(SoundTag.MUSIC_STORY_VARIANT_A, true);
        TrackIntroScreen();
    }

    private void NextSlide()
    {
        if (mCurrentSlide < 3)
        {
            mCurrentSlide++;
            SetText();
            CheckPreviousButton();
            CheckNextButton();
            Singleton<SoundManager>.GetInstance().Play(SoundTag.FX_UI_BUTTON_TAP);
            Animator.SetTrigger(TRIGGER_NEXT_SLIDE);
            TrackIntroScreen();
        }
        else
        {
            Options.GetInstance().SetBool("XG87zHNLJa", false, Option.NONE);
            // Disabling the button keeps a second tap from starting the load coroutine again.
            NextButton.interactable = false;
            StartCoroutine(StartGameRoutine());
        }
    }

    private void PreviousSlide()
    {
        // The tap sound plays even on slide 1, where nothing else happens.
        Singleton<SoundManager>.GetInstance().Play(SoundTag.FX_UI_BUTTON_TAP);
        if (mCurrentSlide > 1)
        {
            mCurrentSlide--;
            SetText();
            CheckPreviousButton();
            CheckNextButton();
            Animator.SetTrigger(TRIGGER_PREVIOUS_SLIDE);
            TrackIntroScreen();
        }
    }

    private void SetText()
    {
        // Keys follow the slide number, e.g. slide 2 reads story_2.
        Text.text = LanguageManager.GetInstance().GetString("story_" + mCurrentSlide);
    }

    private void CheckPreviousButton()
    {
        PreviousButton.gameObject.SetActive(mCurrentSlide != 1);
    }

    private void CheckNextButton()
    {
        NextButtonImage.sprite = mCurrentSlide == 3 ? CheckSprite : NextSprite;
    }

    private void TrackIntroScreen()
    {
        TrackingManager trackingManager =
            Singleton<TrackingManager>.GetInstance();

        trackingManager.LogEvent(TrackingCategory.INTRO, TrackingAction.SEEN,
            TrackingLabel.INTROSCREENID, CustomDimension.INTROSCREENID, mCurrentSlide.ToString());
    }

    private System.Collections.IEnumerator StartGameRoutine()
    {
        Singleton<SoundManager>.GetInstance().Play(SoundTag.FX_UI_COLLECT);
        // The wait lets the collect sound start before the market load begins.
        yield return new WaitForSeconds(0.33f);
        Singleton<GameManager>.GetInstance().LoadMarket(GameManager.MARKET_INDEX_DEFAULT);
    }
}
