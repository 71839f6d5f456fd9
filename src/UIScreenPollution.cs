/*
 * Runs a swipe mini-game in which the screen is covered with flakes, confetti or leaves that the
 * player drags away. InitSwipeObjects must be called first. It loads the mode's holder prefab
 * under Content, gives each child a random sprite and registers PollutionInSafeFrame as that
 * child's callback. The drag handlers pick up to three nearby objects when a drag begins, then
 * send them moving in one direction once the pointer has travelled far enough. Each removed object
 * fades the background by an equal step, and emptying the list raises m_GameFinishDelegate with
 * true.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIScreenPollution : UIComponent, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// This class only ever raises it with true, once no pollution objects remain.
    /// </summary>
    public delegate void GameFinischDelegate(bool success);

    public event GameFinischDelegate m_GameFinishDelegate;
    /// <summary>
    /// Number of sprite variants per mode. A random index from 0 to count-1 is appended to the
    /// mode's sprite path, so FLAKES picks one of three sprites ending in 0, 1 or 2.
    /// </summary>
    private const int FLAKECOUNT = 3;
    private const int CONFETTICOUNT = 8;
    private const int LEAFCOUNT = 5;
    /// <summary>
    /// Upper bound on how many objects a single drag gesture can move.
    /// </summary>
    private const int MAX_OBJECTS_TO_DRAG = 3;
    /// <summary>
    /// Minimum pointer travel, in the units returned by GetPosition, before a drag launches the
    /// captured objects.
    /// </summary>
    private const int MIN_DISTANCE = 5;

    private int m_ObjCount;
    private float m_AlphaDecreaseFactor;
    private string m_SpriteString;
    private GameObject m_CurrentPollutionHolder;
    private Vector2 m_StartDragPosition;
    private Rect m_Rect;
    private Image m_Background;
    /// <summary>
    /// Current background alpha. It starts opaque and drops by m_AlphaDecreaseFactor for each
    /// removed object.
    /// </summary>
    private float m_Apha = 1;
    private ScreenPollutionMode m_Mode;
    /// <summary>
    /// Pick-up radius. It is set to a quarter of the screen height in pixels and compared against
    /// distances in GetPosition's units.
    /// </summary>
    private float m_Factor;
    private const float AnimationSpeedConst = 1000;

    public List<UIPollutionObject> PollutionObjList = new List<UIPollutionObject>();

    /// <summary>
    /// Objects captured by the current drag. The list is filled in OnBeginDrag and cleared after
    /// one launch or when the drag ends.
    /// </summary>
    private readonly List<UIPollutionObject> m_pollutionObjectsToDrag = new List<UIPollutionObject>();


    public void InitSwipeObjects(ScreenPollutionMode screenPollutionMode)
    {
        // The rect size is used by GetPosition and handed to every object, so it is read before
        // the loop.
        m_Rect = GetComponent<RectTransform>().rect;
        m_Mode = screenPollutionMode;
        // The background must be found before SetModeVariables runs, because that method assigns
        // its sprite.
        m_Background = GetComponentInChildren<Image>();
        SetModeVariables(screenPollutionMode);
        m_Factor = Screen.height*0.25f;
        // Each removal lowers alpha by an equal share. With four children each step is 0.25, and
        // the background is fully transparent after the last one.
        m_AlphaDecreaseFactor = 1.0f/ m_CurrentPollutionHolder.transform.childCount;
        for (int i = 0; i < m_CurrentPollutionHolder.transform.childCount; i++)
        {
            UIPollutionObject pollutionObject = m_CurrentPollutionHolder.transform.GetChild(i).GetComponent<UIPollutionObject>();
            PollutionObjList.Add(pollutionObject);
            // PollutionInSafeFrame is passed as the callback through which the object reports its
            // own removal.
            pollutionObject.Init(PollutionInSafeFrame, m_Rect);
            // Random.Range with integers excludes the upper bound, so the index stays within the
            // mode's sprite count.
            int index = Random.Range(0, m_ObjCount);
            Sprite pollutionSprite = Resources.Load<Sprite>(m_SpriteString + index);
            pollutionObject.GetComponent<Image>().sprite = pollutionSprite;
            if (screenPollutionMode == ScreenPollutionMode.LEAFES)
            {
                // Only leaves get a random spin around the screen axis.
                pollutionObject.transform.localRotation = Quaternion.Euler(0,0,Random.Range(0,360));
            }
        }
    }

    /// <summary>
    /// Callback given to every pollution object. It fades the background one step, drops the object
    /// from both lists so a running drag no longer moves it, destroys it, and reports success when
    /// the last one is gone.
    /// </summary>
    private void PollutionInSafeFrame(UIPollutionObject pollutionObject)
    {
        m_Apha -=m_AlphaDecreaseFactor;
        m_Background.color = new Color(1,1,1,m_Apha);
        PollutionObjList.Remove(pollutionObject);
        m_pollutionObjectsToDrag.Remove(pollutionObject);
        GameObject.Destroy(pollutionObject.gameObject);
        if (PollutionObjList.Count == 0 && m_GameFinishDelegate != null)
        {
            m_GameFinishDelegate.Invoke(true);
        }
    }

    private void SetModeVariables(ScreenPollutionMode screenPollutionMode)
    {
        string bgSprite = string.Empty;
        switch (screenPollutionMode)
        {
            case ScreenPollutionMode.FLAKES:
                m_ObjCount = FLAKECOUNT;
                m_SpriteString = "Textures/Events/Swipe_flake_";
                m_CurrentPollutionHolder = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Events/Freeze"));
                bgSprite = "Textures/Events/Swipe_bg_flake";
                break;
            case ScreenPollutionMode.CONFETTI:
                m_ObjCount = CONFETTICOUNT;
                m_SpriteString = "Textures/Events/Swipe_confetti_";
                m_CurrentPollutionHolder = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Events/Confetti"));
                bgSprite = "Textures/Events/Swipe_bg_konfetti";
                break;
            case ScreenPollutionMode.LEAFES:
                m_ObjCount = LEAFCOUNT;
                m_SpriteString = "Textures/Events/Swipe_leaf_";
                m_CurrentPollutionHolder = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Events/Leave"));
                bgSprite = "Textures/Events/Swipe_bg_leaves";
                break;
        }
        m_Background.sprite = Resources.Load<Sprite>(bgSprite);
        // The holder is reparented under Content and placed at its pivot with unit scale, so its
        // children sit relative to the panel.
        m_CurrentPollutionHolder.transform.SetParent(Content);
        m_CurrentPollutionHolder.transform.localScale = Vector3.one;
        m_CurrentPollutionHolder.transform.localPosition = Vector3.zero;
    }


    public void OnBeginDrag(PointerEventData eventData)
    {
        // The start point is in panel-centred units from GetPosition and is later compared with
        // each object's localPosition.
        m_StartDragPosition = GetPosition(eventData);
        
        // Confetti and flakes each have their own sound; any other mode plays the leaf sound.
        SoundTag soundTag =  ((m_Mode == ScreenPollutionMode.CONFETTI) ? SoundTag.OBJECT_CONFETTI_GATHER : 
                              ((m_Mode == ScreenPollutionMode.FLAKES) ? SoundTag.OBJECT_SNOW_GATHER : SoundTag.OBJECT_LEAVE_GATHER) );
        Singleton<SoundManager>.GetInstance().Play(soundTag);
        // Captures are rebuilt from scratch for each drag.
        m_pollutionObjectsToDrag.Clear();
        foreach (var pollutionObject in PollutionObjList)
        {
            // Returning ends the loop once three objects are taken, so the first three in range,
            // in list order, are the ones moved.
            if (m_pollutionObjectsToDrag.Count >= MAX_OBJECTS_TO_DRAG)
            {
                return;
            }
            if (Vector3.Distance(m_StartDragPosition, pollutionObject.transform.localPosition) < m_Factor)
            {
                m_pollutionObjectsToDrag.Add(pollutionObject);
                // Stores on the object its offset from its Position to the grab point.
                pollutionObject.Diffrence = new Vector3(m_StartDragPosition.x, m_StartDragPosition.y) - pollutionObject.Position;
            }
        }
    }




    public void OnDrag(PointerEventData eventData)
    {
        // Nothing is captured, either because no object was in range or because this drag has
        // already launched them.
        if (m_pollutionObjectsToDrag.Count == 0)
        {
            return;
        }
        Vector2 currentPosition = GetPosition(eventData);
        // Small jitters of up to five units are ignored. For example, a move from (0,0) to (3,4)
        // is exactly 5 and does nothing.
        if (Vector3.Distance(m_StartDragPosition, currentPosition) <= MIN_DISTANCE)
        {
            return;
        }
        for (int i = 0; i < m_pollutionObjectsToDrag.Count; i++)
        {
            UIPollutionObject pollutionObject = m_pollutionObjectsToDrag[i];
            // The vector points from the current pointer back toward the start, and normalizing
            // keeps only its direction.
            Vector2 diff = m_StartDragPosition - currentPosition;
            Vector3 backDir = new Vector3(diff.x, diff.y);
            backDir.Normalize();
            // Step length depends on frame time: at 0.016 s per frame, each object gets a
            // direction vector of length 16.
            pollutionObject.AnimationDirection = backDir*Time.deltaTime*AnimationSpeedConst;
            pollutionObject.StartMoveCoroutine();
        }
        // Clearing the captures right after launching means each drag moves its objects only once;
        // later OnDrag calls exit early.
        OnEndDrag(null);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        m_pollutionObjectsToDrag.Clear();
    }


    /// <summary>
    /// Maps a screen pixel position to coordinates centred on the screen and scaled to the panel
    /// rect. With a 1920x1080 screen, a 1000x500 rect and the pointer at (1440, 810), the offset
    /// from centre is (480, 270), the fractions are (0.25, 0.25) and the result is (250, 125).
    /// </summary>
    private Vector2 GetPosition(PointerEventData eventData)
    {
        Vector2 currentHoverPosition = eventData.pointerCurrentRaycast.screenPosition;
        Vector2 originalPosition = new Vector2((Screen.width / 2f), (Screen.height / 2f));
        Vector2 hoverDiffToOrigin = currentHoverPosition - originalPosition;
        float procentual_of_width = hoverDiffToOrigin.x / Screen.width;
        float procentual_of_height = hoverDiffToOrigin.y / Screen.height;
        return new Vector2(procentual_of_width * m_Rect.width,
                                         procentual_of_height * m_Rect.height);
    }
}
