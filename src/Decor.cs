/*
 * A placeable decoration that cannot be upgraded and that counts customers walking past it. Init
 * adds a kinematic trigger box three tiles wide and deep, so Unity calls OnTriggerEnter when a
 * customer collider enters it. A static list shared by every Decor drives the passed-decor
 * achievement, while each instance's own list limits the OnDekorColliderEntered notification to
 * once per customer. A purchase adds an achievement step and two tracking events on top of
 * Element's purchase.
 */
using UnityEngine;

using System.Collections.Generic;

[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(Rigidbody))]
public class Decor : Element
{
    private const int TRIGGER_COLLIDER_SIZE = 3;

    private BoxCollider m_TriggerCollider;

    private Rigidbody m_RigidBody;

    #region Properties

    public DecorEntity Entity
    {
        get
        {
            // Falls back to a new DecorEntity when none is set; the cast throws if m_Entity holds
            // some other entity type.
            return (DecorEntity)(m_Entity ?? (m_Entity = new DecorEntity()));
        }
        set
        {
            m_Entity = value;
        }
    }

    public BoxCollider TriggerCollider
    {
        get
        {
            return m_TriggerCollider ?? (m_TriggerCollider = gameObject.GetOrAddComponent<BoxCollider>());
        }
    }

    public Rigidbody RBody
    {
        get
        {
            return m_RigidBody ?? (m_RigidBody = GetComponent<Rigidbody>());
        }
    }

    public DecorType Type
    {
        get
        {
            return Entity.DecoType;
        }
    }

    #endregion

    public override void Init(ElementEntity entity, string name, Vector3 position)
    {
        base.Init(entity, name, position);

        // Runs after base.Init, which puts the object on the Element layer; InitTriggerCollier
        // then sets IGNORE_RAYCAST with its second argument false.
        InitTriggerCollier();
    }

    public void InitTriggerCollier()
    {
		//add inner collider for a bigger click field
		gameObject.SetLayer(Layers.IGNORE_RAYCAST, false);

        // With size 3 and center 0.5, the box spans -1 to 2 on x and z, one extra tile on each
        // side of the element's own tile, and 0 to 1 in height.
        TriggerCollider.size = new Vector3(TRIGGER_COLLIDER_SIZE, 1, TRIGGER_COLLIDER_SIZE);
        TriggerCollider.center = new Vector3(0.5f, 0.5f, 0.5f);

        TriggerCollider.isTrigger = true;

        // Unity only reports trigger contacts when a Rigidbody is involved; making it kinematic
        // keeps physics from moving the decor.
        RBody.isKinematic = true;
    }

	public override void OnPurchase ()
	{
		base.OnPurchase ();

		#region Achievements

		Singleton<AchievableManager>.GetInstance().Increment(AchievableTag.QUEST_NEW_DECOR, 1);

		#endregion

        #region Tracking

		// Logs the decor type as its integer enum value, followed by the market level at the time
		// of purchase.
		Singleton<TrackingManager>.GetInstance().LogEvent(
            TrackingCategory.DECOR, 
            TrackingAction.BUILD, 
            TrackingLabel.DEKOID, 
            CustomDimension.DEKOID, 
            ((int)Entity.DecoType).ToString());

		Singleton<TrackingManager>.GetInstance().LogEvent(
            TrackingCategory.DECOR, 
            TrackingAction.BUILD, 
            TrackingLabel.MARKETLEVEL, 
            CustomDimension.MARKETLEVEL, 
            Singleton<GameManager>.GetInstance().Market.Level.ToString());

        #endregion
	}

	/// <summary>
	/// Decor never levels up, so Element's Level++ and entity swap are never reached.
	/// </summary>
	public override bool UpgradeLevel()
    {
        return false;
    }

    public override bool UpgradeMarketLevel()
    {
        return false;
    }

    public override void OnClick()
    {
        base.OnClick();

        if (!IsInConstructionMode())
        {
            // Element.OnClick has already bounced the element; the construction sound is added
            // only outside construction mode.
            Singleton<SoundManager>.GetInstance().PlayConstructionSound(m_Entity as ElementEntity);
        }
    }

    public void OnTriggerEnter(Collider other)
    {
        Customer customer = other.GetComponent<Customer>();
        if (customer != null)
        {
            // The static list ensures that each customer counts once toward the passed-decor
            // achievement across all decor until RemoveCustomer drops it.
            if (!Customers.Contains(customer))
            {
                Customers.Add(customer);
                Singleton<AchievableManager>.GetInstance().Increment(AchievableTag.QUEST_DECOR_PASSED, 1);
            }

            // The per-instance list is only ever added to, so a customer is notified by this decor
            // at most once.
            if (m_CustomerList.Contains(customer))
                return;
            
            m_CustomerList.Add(customer);
            customer.OnDekorColliderEntered(transform);
        }
    }

    /// <summary>
    /// Only the shared list is cleared, so a customer that re-enters counts again for the
    /// achievement but is not notified again by this decor.
    /// </summary>
    public void RemoveCustomer(Customer customer)
    {
        if (customer != null && Customers.Contains(customer))
        {
            Customers.Remove(customer);
        }
    }

    #region Attributes

    private readonly List<Customer> m_CustomerList = new List<Customer>();

    /// <summary>
    /// Static and shared by all Decor instances, unlike m_CustomerList.
    /// </summary>
    public static List<Customer> Customers = new List<Customer>();

    #endregion
}
