/*
 * Runs a supplier building that cannot be moved. Its level decides how many stacked boxes show in
 * its scene, and a truck drives back and forth on a random timer. SetEnvironment must run first:
 * it collects the boxes and truck from the given scene root, and until then UpdateEnvironment has
 * no boxes to change. UpgradeLevel plays new-content effects on shelves, using the next level's
 * entity, before the base upgrade runs. The truck loop uses Invoke and a coroutine, and each
 * finished trip schedules the opposite trip.
 */
using Logger;
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class Supplier : Element
{
	/// <summary>
	/// Indices into m_TruckPosition: the start slot holds the truck's parked scene position, and
	/// the exit slot is 50 units further along z.
	/// </summary>
	private const int TRUCK_POSITION_START = 0;
	private const int TRUCK_POSITION_EXIT = 1;

	private const float TRUCK_DELAY_SECONDS_MIN = 60f;
	private const float TRUCK_DELAY_SECONDS_MAX = 120f;
	private const float TRUCK_ANIM_DURATION_SECONDS = 20f;

	/// <summary>
	/// Box transforms under the scene's "Elements/Boxes", without the "Boxes" root itself; null
	/// until SetEnvironment runs.
	/// </summary>
	private Transform[] m_EnvironmentBoxes;

	private Transform m_Truck;
	private Vector3[] m_TruckPosition;

	//==========================================================================================
	// GET/SET
	//------------------------------------------------------------------------------------------
	public SupplierEntity Entity
	{
		get
		{
			// Creates a default SupplierEntity on first read, so Entity and Progress never return
			// null.
			return (SupplierEntity)m_Entity ?? (SupplierEntity)(m_Entity = new SupplierEntity());
		}
		set
		{
			m_Entity = value;
		}
	}

	public float Progress
	{
		get
		{
			return Entity.Progress;
		}
	}
	public SupplierEntity UpgradeEntity
	{
		get
		{
			// Returns the next level's entity from the loader, or the current entity once fully
			// upgraded, so callers always get something to read products from.
			return IsFullyUpgraded ? Entity : Singleton<EntityLoader>.GetInstance().TryGetSupplier(MarketLevel, Level + 1);
		}
	}

	//==========================================================================================
	// METHODS
	//------------------------------------------------------------------------------------------
	public override bool IsSelectionEnabled(int level)
	{
		// Selectable only at selection level 0 and never for the legacy supplier market level.
		return Clickable && level == 0 && MarketLevel != GameManager.LEGACY_SUPPLIER;
	}

	public override bool IsMovementEnabled()
	{
		// Suppliers cannot be moved
		return false;
	}

	public override bool UpgradeLevel()
	{
		// Play effects on active shelves that were sourced from this supplier
		ProductGroup[] productGroups = UpgradeEntity.NewProducts.Select(p => p.Type).Distinct().ToArray();

		Shelf[] shelves = Singleton<ElementManager>.GetInstance().GetElements<Shelf>();
		foreach (Shelf shelf in shelves)
		{
			if (productGroups.Contains(shelf.Type))
			{
				shelf.PlayNewContentEffect();
			}
		}

		Singleton<ElementManager>.GetInstance().Advertisement.PlayNewContentEffect();

		// The boxes are shown for Level + 1 because the base upgrade has not raised Level yet.
		UpdateEnvironment(Level + 1, true);
		return base.UpgradeLevel();
	}

	public void SetEnvironment(Transform root)
	{
		// GetComponentsInChildren includes the "Boxes" object itself as its first result, and
		// Skip(1) drops it so only the boxes remain.
		m_EnvironmentBoxes = root.FindInChildren("Elements").FindInChildren("Boxes").GetComponentsInChildren<Transform>(true).Skip(1).ToArray();
		InitTruck(root);
		UpdateEnvironment();
	}

	private void UpdateEnvironment(int level = 0, bool playNewContentEffect = false)
	{
		if (m_EnvironmentBoxes != null)
		{
			// Box i is active when i < level - 1, and a level of 0 or less means the current
			// Level; for example, at level 3 boxes 0 and 1 show.
			m_EnvironmentBoxes.ForEach((b, i) => b.gameObject.SetActive(i < (level <= 0 ? Level : level) - 1));

			if (playNewContentEffect)
			{
				// Picks the highest-index active box, which is the one just added by the upgrade,
				// for the effect placed one unit above it.
				Transform lastBox = m_EnvironmentBoxes.Last(b => b.gameObject.activeInHierarchy);
				if (lastBox != null)
				{
					Singleton<EffectManager>.GetInstance().CreateEffect(EffectTag.NEW_CONTENT_ELEMENT, lastBox.position + new Vector3(0, 1, 0));
				}
			}
		}

		UpdateSaturationInfo();
	}

	//==========================================================================================
	// HELPER
	//------------------------------------------------------------------------------------------
	private void InitTruck(Transform root)
	{
		m_Truck = root.FindInChildren("Elements").FindInChildren("Truck").GetComponent<Transform>();
		m_TruckPosition = new[] { m_Truck.position, m_Truck.position + new Vector3(0, 0, 50) };
		// A coin flip picks the starting state: either the truck is moved off to the exit and
		// later drives in, or it stays parked and later drives out.
		bool start = UnityEngine.Random.value < 0.5f;
		if (start)
		{
			m_Truck.position = m_TruckPosition[TRUCK_POSITION_EXIT];
			Invoke("PlayTruckAnimEnter", GetNextTruckDelaySeconds());
		}
		else
		{
			Invoke("PlayTruckAnimExit", GetNextTruckDelaySeconds());
		}
	}

	private void PlayTruckAnimEnter()
	{
		StartCoroutine(PlayTruckAnimRoutine(TRUCK_POSITION_START));
	}

	private void PlayTruckAnimExit()
	{
		StartCoroutine(PlayTruckAnimRoutine(TRUCK_POSITION_EXIT));
	}

	private float GetNextTruckDelaySeconds()
	{
		// Random.value lies in [0, 1], so the delay falls between 60 and 120 seconds.
		return TRUCK_DELAY_SECONDS_MIN + UnityEngine.Random.value * TRUCK_DELAY_SECONDS_MIN;
	}

	private IEnumerator PlayTruckAnimRoutine(int target)
	{
		Vector3 fromPos = m_TruckPosition[target == TRUCK_POSITION_START ? TRUCK_POSITION_EXIT : TRUCK_POSITION_START];
		Vector3 toPos = m_TruckPosition[target];
		var fixedUpdate = new WaitForFixedUpdate();

		float t = 0, i = 0;
		bool soundTriggered = false;

		// When the truck leaves, the parking sound plays right away; when it arrives, it plays
		// near the end of the trip instead.
		if (target == TRUCK_POSITION_EXIT)
		{
			Singleton<SoundManager>.GetInstance().Play(SoundTag.FX_TRUCK_PARKING);
		}

		while (t < TRUCK_ANIM_DURATION_SECONDS)
		{
			yield return fixedUpdate;
			t += Time.deltaTime;
			i = t / TRUCK_ANIM_DURATION_SECONDS;
			// Leaving uses i² and arrives, which starts slowly and speeds up. Arriving uses √i,
			// which starts fast and slows into the parking spot; halfway through the time, the
			// arriving truck has covered about 71% of the distance.
			i = target == TRUCK_POSITION_EXIT ? i * i : Mathf.Sqrt(i);
			m_Truck.position = Vector3.Lerp(fromPos, toPos, i);
			// This triggers once, when fewer than 4 of the 20 seconds remain on an arrival.
			if (target == TRUCK_POSITION_START && !soundTriggered && (TRUCK_ANIM_DURATION_SECONDS - t) < 4)
			{
				soundTriggered = true;
				Singleton<SoundManager>.GetInstance().Play(SoundTag.FX_TRUCK_PARKING);
			}
		}

		// Schedules the opposite trip after a new random delay, so the truck keeps cycling for as
		// long as the component runs.
		Invoke(target == TRUCK_POSITION_EXIT ? "PlayTruckAnimEnter" : "PlayTruckAnimExit", GetNextTruckDelaySeconds());
	}

	private void UpdateSaturationInfo()
	{
		// The level/max text appears only in debug builds.
		if (!GameManager.DEBUG_BUILD) return;

		SetInfoText($"{Level} / {LevelMax}");
	}
}
