using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One oven runs the cycle EMPTY, then FILLED, then BAKING, then back to EMPTY on completion.
/// FILLED passes straight through to BAKING.
/// </summary>
public class UIBakingOven : UIComponent {
	#region constants
	public const int BUTTON_DOOR = 0;
	public const int BUTTON_CONTROL = 1;

	public const int SPRITE_DOOR_CLOSED = 0;
	public const int SPRITE_DOOR_OPENED = 1;

	public enum Light {
		NONE,
		YELLOW,
		GREEN,
		RED,
	}

	public const int STATE_EMPTY = 0;
	public const int STATE_FILLED = 1;
	public const int STATE_BAKING = 2;

	private const int LAMP_STATUS = 0;
	private const int LAMP_POWER = 1;

	/// <summary>
	/// An 8-second bake turns over-baked once the baking time passes 8 * 1.5 = 12 seconds.
	/// </summary>
	private const float BAKING_DURATION_TOLERANCE = 1.5f;
	#endregion

	#region delegates
	public delegate void OnBakingCompleteListener(UIBakingOven oven, bool overBaked);
	public delegate void OnStateChangeListener(UIBakingOven oven, int state);
	#endregion

	#region variables
	#region ui controllers and references
	private List<Button> m_Buttons;
	private Sprite[] m_SpritesDoor;
	private Sprite[] m_SpritesLamp;
	private Image[] m_ImagesLamp;
	private UIBakingControl m_Control;
	#endregion
	private int m_State;
	private float m_BakingTime;
	private float m_BakingDuration;
	private float m_BakingTolerance;
	private Light m_LampLight;
	private bool m_IsOpen;
	private bool m_IsPaused;
	#endregion

	#region properties
	private Image ImageDoor {
		// Looked up on every use. The first Image found is taken as the door.
		get { return GetComponentInChildren<Image>(); }
	}
	public int State {
		get { return m_State; }
		private set {
			m_State = value;
			OnStateChanged(value);
		}
	}
	public Light LampLight {
		get { return m_LampLight; }
		set {
			m_LampLight = value;
			OnLampLightChanged(value);
		}
	}
	public bool IsLampOn {
		get { return (LampLight != Light.NONE); }
	}
	public bool IsOpen {
		get { return m_IsOpen; }
		private set {
			m_IsOpen = value;
			OnOpenStateChanged(value);
		}
	}
	public bool IsFilled {
		get { return (State != STATE_EMPTY); }
	}
	public bool IsFillable {
		get { return (IsOpen && !IsFilled); }
	}
	public bool IsBaking {
		get { return (State == STATE_BAKING); }
	}
	public bool IsReadyForBaking {
		get { return (State == STATE_FILLED && !IsOpen); }
	}
	/// <summary>
	/// Uses strict comparison, so a duration of 0 counts as baked after any elapsed time.
	/// </summary>
	public bool IsBaked {
		get { return (m_BakingTime > m_BakingDuration); }
	}
	public bool IsOverBaked {
		get { return (m_BakingTime > (m_BakingDuration * m_BakingTolerance)); }
	}
	public int LatestVariation { get; private set; }
	public float BakingTimeRemaining {
		get { return m_BakingDuration - m_BakingTime; }
	}
	/// <summary>
	/// Indexed by plate variation, so LatestVariation must be 0 to 2.
	/// </summary>
	public static float[] BAKING_DURATION = new float[] { 8f, 8f, 8f};
	#endregion

	#region callbacks
	public event OnStateChangeListener OnStateChangedEvent;
	public event OnBakingCompleteListener OnBakingCompletedEvent;
	#endregion

	#region methods
	public override void Init(CanvasTag canvas, bool active = true) {
		base.Init(canvas, active);
		//Obtain a list of buttons
		m_Buttons = Content.GetComponentsInChildren<Button>(true).ToList();

		//Clear all buttons and associate unity event to buttons
		m_Buttons.ForEach(
			b => {
				b.onClick.RemoveAllListeners();
			}
		);

		for(int i = 0; i < m_Buttons.Count; i++) {
			int id = i;
			// Copying i gives each closure its own index. Hierarchy order must put the door at 0
			// and the control at 1.
			m_Buttons[i].onClick.AddListener(() => OnButtonClick(id));
		}

		// Find the control reference
		m_Control = Content.GetComponentInChildren<UIBakingControl>(true);
		m_Control.Init(CanvasTag.SCREEN);
		m_Control.Clickable = false;

		// Get references to the oven sprites
		m_SpritesDoor = new Sprite[] {
			Singleton<SpriteLoader>.GetInstance().TryGetSprite("Textures/Baking/Baking_oven_door_closed"),
			Singleton<SpriteLoader>.GetInstance().TryGetSprite("Textures/Baking/Baking_oven_door_opened")
		};
		// Ovens start open, which makes them fillable.
		IsOpen = true;

		// Lamp status and power are hardcoded
		m_SpritesLamp = ((Light[])Enum.GetValues(typeof(Light))).Select(l => Singleton<SpriteLoader>.GetInstance().TryGetSprite("Textures/Baking/Baking_oven_lamp_" + (int)l)).ToArray();
		HorizontalLayoutGroup layout = GetComponentInChildren<HorizontalLayoutGroup>();
		m_ImagesLamp = layout.GetComponentsInChildren<Image>();
		m_IsPaused = false;
	}
	/// <summary>
	/// Raises the button click event.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void OnButtonClick(int id) {
		switch(id) {
			case BUTTON_DOOR: {
					// Clicking the door before the product is baked does nothing.
					if(IsBaking) {
						// Check if the baking is completed
						CheckBakingCompleted();
						return;
					}
				}
			break;
			// The control level is locked while baking.
			case BUTTON_CONTROL: {
					if(!IsBaking) {
						// Toggle level
						m_Control.Switch();
					}
				}
			break;
		}
	}
	/// <summary>
	/// Raises the state changed event.
	/// </summary>
	/// <param name="state">State.</param>
	private void OnStateChanged(int state) {
		switch(state) {
			case STATE_EMPTY: {
					LampLight = Light.NONE;
					m_BakingTime = 0;
					m_BakingDuration = 0;
					IsOpen = true;
				}
			break;
			case STATE_FILLED: {
					UpdatePlate();

					Singleton<SoundManager>.GetInstance().Play(SoundTag.FX_BAKING_CLOSE);

					IsOpen = false;

					// This is a hack to prevent baking if level is mismatch
					m_BakingDuration = (m_Control.Level == (LatestVariation + 1) ? BAKING_DURATION[LatestVariation] : 0f);
					m_BakingTolerance = (m_Control.Level == (LatestVariation + 1) ? BAKING_DURATION_TOLERANCE : 0f);

					// Set from inside the FILLED handler, so listeners receive the BAKING event
					// before the FILLED event.
					State = STATE_BAKING;
				}
			break;
			case STATE_BAKING: {
					LampLight = Light.YELLOW;

					Singleton<SoundManager>.GetInstance().Play(SoundTag.FX_BAKING_BAKING);
				}
			break;
		}

		if(OnStateChangedEvent != null) {
			OnStateChangedEvent(this, state);
		}
	}

	/// <summary>
	/// Raises the lamp light changed event.
	/// </summary>
	/// <param name="light">Light.</param>
	private void OnLampLightChanged(Light light) {
		UpdateLamp();
	}
	/// <summary>
	/// Raises the door state changed event.
	/// </summary>
	/// <param name="open">If set to <c>true</c> open.</param>
	private void OnOpenStateChanged(bool open) {
		UpdateDoor();
	}

	/// <summary>
	/// Raises the fill event.
	/// </summary>
	/// <param name="plate">Plate.</param>
	public void OnFill(UIBakingPlate plate) {
		LatestVariation = plate.Variation;
		State = STATE_FILLED;
	}
	/// <summary>
	/// Run this instance.
	/// </summary>
	public void Run() {
		if(IsBaking && !m_IsPaused) {
			// Time.deltaTime follows the time scale. m_IsPaused stops baking independently of it.
			m_BakingTime += (1f * Time.deltaTime);

			if(IsBaked) {
				// The lamp steps from YELLOW to GREEN, then from GREEN to RED, with at most one
				// step per frame.
				switch(LampLight) {
					case Light.YELLOW: {
							LampLight = Light.GREEN;
						}
					break;
					case Light.GREEN: {
							if(IsOverBaked) {
								LampLight = Light.RED;
							}
						}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Clear this instance.
	/// </summary>
	public void Clear() {
		State = STATE_EMPTY;
		m_Control.Reset();
	}

	#region helpers
	/// <summary>
	/// Checks the baking completed.
	/// </summary>
	private void CheckBakingCompleted() {
		// At this point, we check if the player has clicked the oven in time
		if(IsBaked) {
			Singleton<SoundManager>.GetInstance().Play(SoundTag.FX_BAKING_OPEN);
			Singleton<SoundManager>.GetInstance().Play(IsOverBaked ? SoundTag.FX_BAKING_BURNED : SoundTag.FX_BAKING_COOKED);

			// Create a callback here
			if(OnBakingCompletedEvent != null) {
				// IsOverBaked is read before Clear resets the baking times.
				OnBakingCompletedEvent(this, IsOverBaked);
			}

			// Empty the fill
			Clear();

			// Open the door
			IsOpen = true;
		}
	}
	/// <summary>
	/// Updates the lamp.
	/// </summary>
	private void UpdateLamp() {
		switch(LampLight) {
			// No lamp light, all lamps are off
			case Light.NONE: {
					m_ImagesLamp[LAMP_POWER].sprite = m_SpritesLamp[(int)Light.NONE];
					m_ImagesLamp[LAMP_STATUS].sprite = m_SpritesLamp[(int)Light.NONE];
				}
			break;
			case Light.YELLOW: {
					m_ImagesLamp[LAMP_POWER].sprite = m_SpritesLamp[(int)Light.YELLOW];
					m_ImagesLamp[LAMP_STATUS].sprite = m_SpritesLamp[(int)Light.NONE];
				}
			break;
			case Light.GREEN: {
					// Skips the done sound when the oven reaches GREEN already over-baked.
					if(!IsOverBaked) {
						Singleton<SoundManager>.GetInstance().Play(SoundTag.FX_BAKING_DONE);
					}
					m_ImagesLamp[LAMP_POWER].sprite = m_SpritesLamp[(int)Light.YELLOW];
					m_ImagesLamp[LAMP_STATUS].sprite = m_SpritesLamp[(int)Light.GREEN];
				}
			break;
			case Light.RED: {
					Singleton<SoundManager>.GetInstance().Play(SoundTag.FX_UI_NOTIFICATION_ERROR);
					m_ImagesLamp[LAMP_POWER].sprite = m_SpritesLamp[(int)Light.YELLOW];
					m_ImagesLamp[LAMP_STATUS].sprite = m_SpritesLamp[(int)Light.RED];
				}
			break;
			default: {
					m_ImagesLamp[LAMP_POWER].sprite = m_SpritesLamp[(int)Light.RED];
					m_ImagesLamp[LAMP_STATUS].sprite = m_SpritesLamp[(int)Light.RED];
				}
			break;
		}
	}
	/// <summary>
	/// Updates the door.
	/// </summary>
	private void UpdateDoor() {
		ImageDoor.sprite = m_SpritesDoor[IsOpen ? SPRITE_DOOR_OPENED : SPRITE_DOOR_CLOSED];
		UpdatePlate();
	}
	/// <summary>
	/// Updates the plate.
	/// </summary>
	private void UpdatePlate() {
	}

	public void PauseOven() {
		m_IsPaused = true;
	}

	public void ResumeOven() {
		m_IsPaused = false;
	}
	#endregion
	#endregion
}
