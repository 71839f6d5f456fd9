/*
 * Spawns effect prefabs looked up by tag and optional subtag through ResourceManager. Loaded
 * prefabs are cached, and the default CLEAN_UP effect is used when a prefab is not found. Each
 * spawn instantiates the prefab, optionally reparents it while keeping its world position, names
 * it after the tag and initialises an Effect component. Currency effects are UI particles placed
 * on the screen canvas; they are skipped while any dialog is shown.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectManager : Singleton< EffectManager >
{
	#region Constants

	/// <summary>
	/// Durations for CreateCurrencyEffect's DestroyDelayed; the short one is the default.
	/// </summary>
	public const float CURRENCY_EFFECT_DURATION_SHORT = 1.0f;
	public const float CURRENCY_EFFECT_DURATION_MEDIUM = 2.0f;
	public const float CURRENCY_EFFECT_DURATION_LONG = 3.5f;

	private const string PATH_EFFECT = "Prefabs/Effects/";

	private const EffectTag EFFECT_DEFAULT = EffectTag.CLEAN_UP;

	#endregion

	#region Fields

	/// <summary>
	/// Prefab cache keyed by Effect.GetComplexTag(tag, subTag). Only successful loads are stored,
	/// so a missing prefab is requested again on every call.
	/// </summary>
	private readonly Dictionary< string, GameObject > m_EffectMap = new Dictionary< string, GameObject >();

	#endregion

	#region Public Methods

	public Effect CreateEffect( EffectTag tag, Vector3 position, Transform parent = null, float duration = 0.0f )
	{
		return this.CreateEffect( tag, null, position, parent, duration );
	}

	public Effect CreateEffect( EffectTag tag, string subTag, Vector3 position, Transform parent = null, float duration = 0.0f )
	{
		GameObject effectObject = Object.Instantiate( this.TryGetEffect( tag, subTag ), position, Quaternion.identity );
		// Passing true to SetParent keeps the world position given to Instantiate.
		if ( parent != null )
			effectObject.transform.SetParent( parent, true );

		effectObject.name = tag.ToString();

		// The prefab may already carry an Effect component; otherwise one is added.
		var effect = effectObject.GetOrAddComponent< Effect >();
		effect.Init( tag, subTag, duration );

		return effect;
	}

	/// <summary>
	/// Same as the overload above, except that the spawned object is rotated to face along
	/// direction.
	/// </summary>
	public Effect CreateEffect( EffectTag tag, string subTag, Vector3 position, Vector3 direction, Transform parent, float duration = 0.0f )
	{
		GameObject effectObject = Object.Instantiate( this.TryGetEffect( tag, subTag ), position, Quaternion.LookRotation( direction ) );
		if ( parent != null )
			effectObject.transform.SetParent( parent, true );

		effectObject.name = tag.ToString();

		var effect = effectObject.GetOrAddComponent< Effect >();
		effect.Init( tag, subTag, duration );

		return effect;
	}

	public Effect CreateCurrencyEffect( Currency currency, float duration = CURRENCY_EFFECT_DURATION_SHORT )
	{
		// Returns null while a dialog is shown, so callers must handle a null effect.
		if ( Singleton<DialogManager>.GetInstance().IsDialogShown() )
			return null;

		// The texture path ends with the currency's integer value.
		string path = "Textures/UI/ui_icon_cash_" + ( int )currency;

		var effect = this.CreateEffect( EffectTag.CASH_IN, Vector3.zero, UI.GetInstance().CanvasScreen.transform );
		// Happiness anchors at 0.45 of the canvas width and other currencies at 0.75, both at half
		// height and 125 units above that anchor.
		effect.TryGetRectTransform().anchorMin = new Vector2( currency == Currency.HAPPINESS ? 0.45f : 0.75f, 0.5f );
		effect.TryGetRectTransform().anchorMax = new Vector2( currency == Currency.HAPPINESS ? 0.45f : 0.75f, 0.5f );
		effect.TryGetRectTransform().anchoredPosition = new Vector2( 0.0f, 125.0f );
		effect.UIParticles[ 0 ].particleTexture = ResourceManager.GetInstance().GetResource< Texture2D >( path );

		effect.DestroyDelayed( duration );

		return effect;
	}

	#endregion

	#region Private Methods

	/// <summary>
	/// The path is PATH_EFFECT plus the tag's effect id, with _subTag appended only when subTag is
	/// non-empty, so a null or empty subTag gives the plain id.
	/// </summary>
	private GameObject TryGetEffect( EffectTag tag, string subTag )
	{
		GameObject prefab = null;

		this.m_EffectMap.TryGetValue( Effect.GetComplexTag( tag, subTag ), out prefab );

		if ( prefab == null )
		{
			prefab = ResourceManager.GetInstance().GetResource< GameObject >(
				PATH_EFFECT + new IDFactory().GetEffectId( tag ) + ( string.IsNullOrEmpty( subTag ) ? string.Empty : '_' + subTag )
			);

			if ( prefab != null )
				this.m_EffectMap.Add( Effect.GetComplexTag( tag, subTag ), prefab );
		}

		// When no prefab is found, the lookup is repeated for the default effect without a subtag.
		return prefab ?? this.TryGetEffect( EFFECT_DEFAULT, null );
	}

	#endregion
}
