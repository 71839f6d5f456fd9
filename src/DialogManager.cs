/*
 * Keeps at most one dialog per slot type (normal, help, reward), with one click listener per slot,
 * and opens dialogs through Create methods that cancel the slots they conflict with, build the
 * dialog on the screen canvas, and initialise it with OnDialogClick as its callback. SetDialog
 * then stores the dialog and its listener in the slot, shows it and applies passive mode. Button
 * presses come back through OnDialogClick, which hides the slot's dialog before invoking the
 * slot's listener. Confirm and Cancel walk the slots to close shown dialogs. Show and Hide drive
 * UI visibility and raise the visibility event.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using Logger;

public class DialogManager : Singleton<DialogManager>
{
	/// <summary>
	/// Raised at the end of Show with true and of Hide with false, after the dialog's own
	/// OnVisibilityChanged hook has run.
	/// </summary>
	public delegate void OnDialogVisbilityChangeListener( UIDialog dialog, bool visible );

	/// <summary>
	/// The id is the button id passed to OnDialogClick; -1 is treated as a cancel attempt and is
	/// dropped for non-cancelable dialogs, and Confirm always passes 0.
	/// </summary>
	public delegate void OnDialogClickListener( UIDialog dialog, int id );

	/// <summary>
	/// Sizes both slot arrays; the slot types are the indices 0 to 2, and Confirm walks them from
	/// the highest index down, so reward is checked before help and help before normal.
	/// </summary>
	public const int DIALOG_TYPE_COUNT = 3;

	public const int DIALOG_TYPE_NORMAL = 0;

	public const int DIALOG_TYPE_HELP = 1;

	public const int DIALOG_TYPE_REWARD = 2;

	/// <summary>
	/// Default duration argument for both CreateSuccessDialog overloads.
	/// </summary>
	public const float DEFAULT_SUCCESS_DIALOG_DURATION = 2.0f;
	
	/// <summary>
	/// One listener per slot; SetDialog overwrites it each time a dialog is stored, including with
	/// null, so an older dialog's listener never survives a replacement.
	/// </summary>
	private readonly OnDialogClickListener[] OnDialogClickEvent = new OnDialogClickListener[ DIALOG_TYPE_COUNT ];
	
	/// <summary>
	/// Current dialog per slot. Hide does not clear the entry, so whether a slot is shown is read
	/// from IsActive through IsDialogShown rather than from a null check.
	/// </summary>
	private readonly UIDialog[] Dialogs = new UIDialog[ DIALOG_TYPE_COUNT ];
	
	public event OnDialogVisbilityChangeListener OnDialogVisbilityChangedEvent;
	
	/// <summary>
	/// Raw slot access by type index; an index outside 0 to 2 throws IndexOutOfRangeException.
	/// </summary>
	public UIDialog this[ int index ]
	{
		get{ return Dialogs[ index ]; }
		set{ Dialogs[ index ] = value; }
	}

	/// <summary>
	/// Addresses the slot of the dialog's type, not the instance itself, so passing any reward
	/// dialog reads or writes slot 2 even when a different reward dialog is stored there.
	/// </summary>
	public UIDialog this[ UIDialog dialog ]
	{
		get{ return Dialogs[ dialog.GetDialogType() ]; }
		set{ Dialogs[ dialog.GetDialogType() ] = value; }
	}
	
	/// <summary>
	/// Returns null when the slot is empty or holds a dialog that is not a T, because of the as
	/// cast.
	/// </summary>
	public T GetDialog< T >( int type ) where T : UIDialog { return this[ type ] as T; }

	private OnDialogClickListener GetClickListener( UIDialog dialog )
	{
		return this.OnDialogClickEvent[ dialog.GetDialogType() ];
	}

	private void SetClickListener( UIDialog dialog, OnDialogClickListener listener )
	{
		this.OnDialogClickEvent[ dialog.GetDialogType() ] = listener;
	}

	/// <summary>
	/// A slot with no listener is skipped silently, so dialogs created with a null listener close
	/// without any callback.
	/// </summary>
	private void InvokeClickListener( UIDialog dialog, int id )
	{
		if ( this.GetClickListener( dialog ) != null )
			this.GetClickListener( dialog )( dialog, id );
	}
	
	/// <summary>
	/// True when any slot holds an active dialog; EffectManager uses this to suppress currency
	/// effects while a dialog is up.
	/// </summary>
	public bool IsDialogShown() { return this.Dialogs.Any( d => d != null && d.IsActive ); }

	/// <summary>
	/// The slot is tested with Unity's implicit bool conversion, so an empty slot or a dialog
	/// destroyed by Hide counts as not shown instead of throwing.
	/// </summary>
	public bool IsDialogShown( int type ) { return this[ type ] && this[ type ].IsActive; }
	
	/// <summary>
	/// A back press is handled as Confirm without overriding cancelability; the result tells the
	/// caller whether a dialog consumed the press.
	/// </summary>
	public bool OnBackPressedEvent()
	{
		return this.Confirm();
	}
	
	/// <summary>
	/// Called from SetDialog after Show; passive mode switched on here is switched off again in
	/// OnDialogClick when the same dialog is clicked.
	/// </summary>
	private void OnDialogPopUp( UIDialog dialog )
	{
		UI.GetInstance().CameraController.ResetTargetParent();
		
		if( dialog.UsePassiveMode )
			GameManager.GetInstance().PassiveMode = true;
	}

	/// <summary>
	/// Looks up the slot's current dialog by type index and forwards to the dialog-based overload.
	/// </summary>
	private void OnDialogClick( int type, int id ) { this.OnDialogClick( this[ type ], id ); }
	
	private void OnDialogClick( UIDialog dialog, int id )
	{
		// A cancel id of -1 on a non-cancelable dialog is ignored entirely: the dialog stays
		// visible, passive mode stays on and no listener fires.
		if( !dialog.IsCancelable && id == -1 )
			return;
		
		if( dialog.UsePassiveMode )
			GameManager.GetInstance().PassiveMode = false;
		
		// Hides whatever currently occupies this dialog's slot, which can be a newer dialog than
		// the one that was clicked.
		this.Hide( this[ dialog ] );
		
		// The listener runs after hiding, so if it opens another dialog, that happens once this
		// one is already closed.
		this.InvokeClickListener( dialog, id );
	}

	private void SetDialog( UIDialog dialog, OnDialogClickListener listener, bool setOnTop = true )
	{
		// A previous occupant only receives OnVisibilityChanged(false); it is not passed through
		// Hide, so the UI hide, the visibility event and DestroyOnDismiss do not run for it here.
		UIDialog foundDialog = this[ dialog ];
		
		if ( foundDialog != null )
			foundDialog.OnVisibilityChanged( false );
		
		// The slot and its listener are updated before Show so that any click arriving afterwards
		// resolves to the new dialog and its listener.
		this[ dialog ] = dialog;
		
		this.SetClickListener( dialog, listener );
		
		// Every caller in this class uses the default setOnTop of true, so UI.SetOnTop runs for
		// each dialog shown this way.
		this.Show( this[ dialog ], setOnTop );

		this.OnDialogPopUp( this[ dialog ] );
	}

	/// <summary>
	/// Walks the slots from reward down to normal and clicks the first shown one that is
	/// cancelable, or any shown one when ignoreCancelable is set, with id 0, then returns true. If
	/// a slot does not qualify while help is shown, it returns true at once without closing
	/// anything. For example, with reward hidden and a non-cancelable help dialog shown, slot 2
	/// fails, the help check succeeds, and the method returns true before slots 1 and 0 are
	/// examined.
	/// </summary>
	public bool Confirm( bool ignoreCancelable = false )
	{
		for ( int type = DIALOG_TYPE_COUNT - 1; type >= 0; type-- )
		{
			if ( this.IsDialogShown( type ) && (
				this[ type ].IsCancelable || ignoreCancelable
			)){
				this.OnDialogClick( this[ type ], 0 );
				return true;
			}
			else if ( this.IsDialogShown( DIALOG_TYPE_HELP ) ) // global condition for exit button
				return true;
		}
		
		// Reached only when no shown slot could be closed and no help dialog is shown.
		return false;
	}

	/// <summary>
	/// With no types passed, or a null array, all three slots are cancelled in index order. A shown
	/// special-event dialog in the normal slot first gets OnButtonClick(1), whatever types were
	/// requested. The result is always true.
	/// </summary>
	public bool Cancel( params int[] types )
	{
		if ( this.IsDialogShown( DIALOG_TYPE_NORMAL ) && this[ DIALOG_TYPE_NORMAL ] is UIDialogSpecialEvent )
			this[ DIALOG_TYPE_NORMAL ].OnButtonClick( 1 );
		
		( types.NullOrEmpty() ? Enumerable.Range( 0, DIALOG_TYPE_COUNT ) : types ).ToList().ForEach( t => this.Cancel( this[ t ] ) );
		
		return true;
	}
	
	/// <summary>
	/// Checks the slot of the dialog's type rather than this instance's own state. When that slot
	/// is shown, it calls OnCancel, hides the dialog and turns off the UI lock; no click listener
	/// runs. Returns false for null or for a slot that is not shown.
	/// </summary>
	public bool Cancel( UIDialog dialog )
	{
		if ( dialog != null && this.IsDialogShown( dialog.GetDialogType() ) )
		{
			dialog.OnCancel();
			this.Hide( dialog );
			UI.GetInstance().LockEnabled = false;
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// The order is: optionally move to top, show the dialog by name on the screen canvas, run the
	/// dialog's visibility hook, then raise the event.
	/// </summary>
	public void Show< T >( T dialog, bool setOnTop ) where T : UIDialog
	{
		if ( setOnTop )
			UI.GetInstance().SetOnTop< T >( dialog.name );
		
		UI.GetInstance().Show< T >( CanvasTag.SCREEN, false, dialog.name );
		
		dialog.OnVisibilityChanged( true );
		
		if ( this.OnDialogVisbilityChangedEvent != null )
			this.OnDialogVisbilityChangedEvent( dialog, true );
	}

	/// <summary>
	/// Listeners are notified before any destroy, so they still receive a live object; the object
	/// is destroyed only when DestroyOnDismiss is set.
	/// </summary>
	public void Hide< T >( T dialog ) where T : UIDialog
	{
		UI.GetInstance().Hide< T >( CanvasTag.SCREEN, dialog.name );
		
		dialog.OnVisibilityChanged( false );
		
		if ( this.OnDialogVisbilityChangedEvent != null )
			this.OnDialogVisbilityChangedEvent( dialog, false );
		
		if( dialog.DestroyOnDismiss )
			UI.GetInstance().Destroy< T >( dialog.name );
	}

	/// <summary>
	/// Single-type form that passes T for both type arguments.
	/// </summary>
	private T Create< T >() where T : UIDialog { return this.Create< T, T >(); }
	
	/// <summary>
	/// Creates on the screen canvas. The second type argument goes straight to UI.Create; the
	/// edit-text and multi-choice dialogs, for example, pass UIDialogDual there.
	/// </summary>
	private T Create< T, U >() where T : UIDialog where U : UIDialog
	{
		return UI.GetInstance().Create< T, U >( CanvasTag.SCREEN, false, null, true );
	}
	
	public UIDialogDual CreateDualDialog( string title,
		string message,
		int mode,
		SoundTag sound,
		string iconResId = null,
		OnDialogClickListener listener = null,
		bool cancelable = true,
		bool uiSensitive = true
	){
		// The normal and reward slots are cancelled first, which closes any shown dialogs in them
		// through OnCancel without calling their click listeners.
		this.Cancel( DIALOG_TYPE_NORMAL, DIALOG_TYPE_REWARD );
		
		UIDialogDual dialog = this.Create< UIDialogDual >();
		
		// The dialog is given OnDialogClick as its callback, so its button presses come back
		// through the slot handling rather than going directly to the listener.
		dialog.Init( title, message, mode, this.OnDialogClick, iconResId, cancelable, uiSensitive );		
		
		this.SetDialog( dialog, listener );
		
		// The sound plays only after the dialog has been stored and shown.
		Singleton<SoundManager>.GetInstance().Play( sound, false );
		
		return dialog;
	}

	public UIDialogEditText CreateEditTextDialog( string title,
		string message,
		string editHint,
		string editText,
		SoundTag sound,
		OnDialogClickListener listener = null,
		bool cancelable = true
	){
		this.Cancel( DIALOG_TYPE_NORMAL, DIALOG_TYPE_REWARD );
		
		// Built with UIDialogDual as the second type argument to UI.Create.
		UIDialogEditText dialog = this.Create< UIDialogEditText, UIDialogDual >();
		
		dialog.Init( title, message, editHint, editText, this.OnDialogClick, cancelable );
		
		this.SetDialog( dialog, listener );
		
		Singleton<SoundManager>.GetInstance().Play( sound, false );
		
		return dialog;
	}

	public UIDialogMultiChoice CreateMultiChoiceDialog( string title,
		string message,
		int[] ids,
		string[] iconResIds,
		SoundTag sound,
		OnDialogClickListener listener = null,
		bool cancelable = true,
		bool uiSensitive = true
	){
		// Delegates with null tag texts, colours and icons, and moves the sound to the last
		// parameter of the full overload.
		return this.CreateMultiChoiceDialog( title, message,
			ids, iconResIds, null, null, null,
			listener, cancelable, uiSensitive,
			sound
		);
	}
	
	public UIDialogMultiChoice CreateMultiChoiceDialog( string title,
		string message,
		int[] ids,
		string[] iconResIds,
		string[] tagTexts,
		Color[] tagTextColors,
		string[] tagIconResIds,
		OnDialogClickListener listener = null,
		bool cancelable = true,
		bool uiSensitive = true,
		SoundTag sound = SoundTag.FX_UI_OPEN
	){			
		this.Cancel( DIALOG_TYPE_NORMAL, DIALOG_TYPE_REWARD );
		
		// Like the edit-text dialog, this passes UIDialogDual as the second type argument.
		UIDialogMultiChoice dialog = this.Create< UIDialogMultiChoice, UIDialogDual >();
		
		dialog.Init( title, message,
			ids, iconResIds,
			tagTexts, tagTextColors, tagIconResIds,
			this.OnDialogClick, cancelable, uiSensitive
		);
		
		this.SetDialog( dialog, listener );
		
		Singleton<SoundManager>.GetInstance().Play( sound );
		
		return dialog;
	}

	public UIDialogProfile CreateProfileDialog(
		OnDialogClickListener listener = null,
		bool cancelable = false
	){
		this.Cancel( DIALOG_TYPE_NORMAL, DIALOG_TYPE_REWARD );
		
		UIDialogProfile dialog = this.Create< UIDialogProfile, UIDialogProfile >();
		
		dialog.Init( this.OnDialogClick, cancelable, false, false, true );
		
		this.SetDialog( dialog, listener );

		Singleton<SoundManager>.GetInstance().Play( SoundTag.FX_UI_OPEN );
		
		return dialog;
	}
	
	public UIDialogHelp CreateHelpDialog(
		HelpEntity entity,
		SoundTag sound,
		OnDialogClickListener listener = null,
		bool cancelable = false
	){
		// Only the help slot is cancelled, so normal and reward dialogs stay up alongside the new
		// help dialog.
		this.Cancel( DIALOG_TYPE_HELP );
		
		UIDialogHelp dialog = this.Create< UIDialogHelp, UIDialogHelp >();
		
		dialog.Init( entity, this.OnDialogClick, cancelable );
		
		this.SetDialog( dialog, listener );
		
		// With a reward dialog shown, help takes the reward's sibling index, which moves reward
		// one place later; later siblings draw over earlier ones in Unity UI.
		if ( this.IsDialogShown( DIALOG_TYPE_REWARD ) )
			this[ DIALOG_TYPE_HELP ].transform.SetSiblingIndex( this[ DIALOG_TYPE_REWARD ].transform.GetSiblingIndex() );
		
		// When a normal dialog is shown, help is moved to the last sibling, which overrides the
		// previous step. The ELEMENTS_9 and ELEMENTS_10 entries are excluded from this.
		if ( this.IsDialogShown( DialogManager.DIALOG_TYPE_NORMAL ) &&
			entity.Item != HelpTag.ELEMENTS_9 && entity.Item != HelpTag.ELEMENTS_10 ) // spam candidates due to weak hardware
				this[ DIALOG_TYPE_HELP ].transform.SetAsLastSibling();
		
		Singleton<SoundManager>.GetInstance().Play( sound );
		
		return dialog;
	}

	public UIDialogLukas CreateLukasDialog(
		string title,
		string message,
		string button,
		SoundTag sound,
		OnDialogClickListener listener = null,
		bool cancelable = true
	){
		this.Cancel( DIALOG_TYPE_NORMAL, DIALOG_TYPE_REWARD );
		
		UIDialogLukas dialog = this.Create< UIDialogLukas, UIDialogLukas >();
		
		dialog.Init( title, message, button, this.OnDialogClick, cancelable );
		
		this.SetDialog( dialog, listener );
		
		Singleton<SoundManager>.GetInstance().Play( sound );
		
		return dialog;
	}
	
	public UIDialogStaff CreateStaffDialog(
		Quantity[] costs,
		OnDialogClickListener listener = null,
		bool cancelable = true
	){
		this.Cancel( DIALOG_TYPE_NORMAL, DIALOG_TYPE_REWARD );
		
		UIDialogStaff dialog = this.Create< UIDialogStaff, UIDialogStaff >();
		
		dialog.Init( costs, this.OnDialogClick, cancelable );
		
		this.SetDialog( dialog, listener );

		Singleton<SoundManager>.GetInstance().Play( SoundTag.FX_UI_OPEN );
		
		return dialog;
	}
	
	public UIDialogLukas CreateMarketUpgradeDialog(
		Market market,
		SoundTag sound,
		OnDialogClickListener listener = null,
		bool cancelable = true
	){
		this.Cancel( DIALOG_TYPE_NORMAL, DIALOG_TYPE_REWARD );
		
		UIDialogLukas dialog = this.Create< UIDialogLukas, UIDialogLukas >();
		
		dialog.Init( market, this.OnDialogClick, cancelable );
		
		this.SetDialog( dialog, listener );
		
		Singleton<SoundManager>.GetInstance().Play( sound );
		
		return dialog;
	}

	public UIDialogReward CreateRewardDialog( AchievableEntity achievable,
		OnDialogClickListener listener = null,
		bool cancelable = false
	){
		// Reward dialogs cancel only the reward slot and play no sound here.
		this.Cancel( DIALOG_TYPE_REWARD );
		
		UIDialogReward dialog = this.Create< UIDialogReward, UIDialogReward >();
		
		dialog.Init( achievable, this.OnDialogClick, cancelable );
		
		this.SetDialog( dialog, listener );
		
		return dialog;
	}

	public UIDialogReward CreateRewardDialog( SpecialEvent specialEvent,
		OnDialogClickListener listener = null,
		bool cancelable = false
	){
		this.Cancel( DIALOG_TYPE_REWARD );
		
		UIDialogReward dialog = this.Create< UIDialogReward, UIDialogReward >();
		
		dialog.Init( specialEvent, this.OnDialogClick, cancelable );
		
		this.SetDialog( dialog, listener );
		
		return dialog;
	}

	public UIDialogReward CreateRewardDialog( Quantity[] rewards,
		OnDialogClickListener listener = null,
		bool cancelable = false
	){
		this.Cancel( DIALOG_TYPE_REWARD );
		
		UIDialogReward dialog = this.Create< UIDialogReward, UIDialogReward >();
		
		dialog.Init( rewards, this.OnDialogClick, cancelable );
		
		this.SetDialog( dialog, listener );
		
		return dialog;
	}

	public UIDialogReward CreateRewardDialog( PresentTag reward, SpecialEvent specialEvent,
		OnDialogClickListener listener = null,
		bool cancelable = false
	){
		this.Cancel( DIALOG_TYPE_REWARD );
		
		UIDialogReward dialog = this.Create< UIDialogReward, UIDialogReward >();
		
		dialog.Init( reward, specialEvent, this.OnDialogClick, cancelable );
		
		this.SetDialog( dialog, listener );
		
		return dialog;
	}

	public UIDialogSuccess CreateSuccessDialog( string spriteResId,
		System.Action action = null,
		bool playSound = true,
		float duration = DEFAULT_SUCCESS_DIALOG_DURATION
	){
		// Cancels only the reward slot. No click listener is registered; the dialog receives the
		// action and duration directly.
		this.Cancel( DIALOG_TYPE_REWARD );
		
		UIDialogSuccess dialog = this.Create< UIDialogSuccess, UIDialogSuccess >();
		
		dialog.Init( this.OnDialogClick, spriteResId, action, duration, playSound );
		
		// A null listener is stored in the slot, which replaces any earlier listener for that
		// slot.
		this.SetDialog( dialog, null );
		
		return dialog;
	}
	
	public UIDialogSuccess CreateSuccessDialog( string spriteResId, EffectTag effectTag,
		System.Action action = null,
		bool playSound = true,
		float duration = DEFAULT_SUCCESS_DIALOG_DURATION
	){
		this.Cancel( DIALOG_TYPE_REWARD );
		
		UIDialogSuccess dialog = this.Create< UIDialogSuccess, UIDialogSuccess >();
		
		dialog.Init( this.OnDialogClick, spriteResId, effectTag, action, duration, playSound );
		
		this.SetDialog( dialog, null );
		
		return dialog;
	}
	
	public UIDialogPresent CreatePresentDialog( Quantity[] rewards,
		OnDialogClickListener listener = null,
		bool cancelable = false,
		bool uiSensitive = false
	){
		// Present dialogs cancel only the reward slot.
		this.Cancel( DIALOG_TYPE_REWARD );
		
		UIDialogPresent dialog = this.Create< UIDialogPresent, UIDialogPresent >();
		
		dialog.Init( rewards, this.OnDialogClick, cancelable, uiSensitive );
		
		this.SetDialog( dialog, listener );
		
		return dialog;
	}

	public UIDialogPresent CreatePresentDialog( PresentTag type,
		OnDialogClickListener listener = null,
		bool cancelable = false,
		bool uiSensitive = false
	){
		this.Cancel( DIALOG_TYPE_REWARD );
		
		UIDialogPresent dialog = this.Create< UIDialogPresent, UIDialogPresent >();
		
		dialog.Init( type, this.OnDialogClick, cancelable, uiSensitive );
		
		this.SetDialog( dialog, listener );
		
		return dialog;
	}

	public UIDialogQuest CreateQuestDialog( QuestEntity quest,
		OnDialogClickListener listener = null,
		bool cancelable = false
	){
		this.Cancel( DIALOG_TYPE_NORMAL, DIALOG_TYPE_REWARD );
		
		UIDialogQuest dialog = this.Create< UIDialogQuest, UIDialogQuest >();
		
		dialog.Init( quest, this.OnDialogClick, cancelable );
		
		this.SetDialog( dialog, listener );
		
		return dialog;
	}

	public UIDialogDailyReward CreateDailyRewardDialog( int presentDay, bool claimed,
		System.Action< UIDialogDailyRewardItem > onClaimEventListener = null,
		OnDialogClickListener onDialogCLickListener = null
	){
		// This method takes its click listener as onDialogCLickListener; the claim listener goes
		// only to the dialog.
		this.Cancel( DIALOG_TYPE_NORMAL, DIALOG_TYPE_REWARD );

		UIDialogDailyReward dialog = this.Create< UIDialogDailyReward, UIDialogDailyReward >();

		dialog.Init( presentDay, claimed, onClaimEventListener, this.OnDialogClick );

		this.SetDialog( dialog, onDialogCLickListener );

		return dialog;
	}

	public UIDialogSlideShow CreateSlideShowDialog( SlideShowTag type,
		OnDialogClickListener listener = null,
		bool cancelable = false,
		bool usePassiveMode = false
	){
		this.Cancel( DIALOG_TYPE_NORMAL, DIALOG_TYPE_REWARD );

		UIDialogSlideShow dialog = this.Create< UIDialogSlideShow, UIDialogSlideShow >();

		dialog.Init( type, this.OnDialogClick, cancelable, usePassiveMode );

		this.SetDialog( dialog, listener );

		return dialog;
	}

	public UIDialogSpecialEvent CreateSpecialEventDialog( SpecialEvent specialEvent, int type,
		OnDialogClickListener listener = null,
		bool cancelable = true
	){
		this.Cancel( DIALOG_TYPE_NORMAL, DIALOG_TYPE_REWARD );

		UIDialogSpecialEvent dialog = this.Create< UIDialogSpecialEvent, UIDialogSpecialEvent >();

		dialog.Init( specialEvent, type, this.OnDialogClick, cancelable );

		this.SetDialog( dialog, listener );

		return dialog;
	}

	public UIDialogBakingGame CreateBakingGameDialog( int type, int productIndex,
		OnDialogClickListener listener = null,
		bool cancelable = true,
		int duration = 0
	){
		// Delegates with a reward of 0.
		return this.CreateBakingGameDialog( type, productIndex, 0, listener, cancelable, duration );
	}

	public UIDialogBakingGame CreateBakingGameDialog( int type, int productIndex, int reward,
		OnDialogClickListener listener = null,
		bool cancelable = true,
		int duration = 0
	){
		this.Cancel( DIALOG_TYPE_NORMAL, DIALOG_TYPE_REWARD );

		UIDialogBakingGame dialog = this.Create< UIDialogBakingGame, UIDialogBakingGame >();

		dialog.Init( type, productIndex, reward, this.OnDialogClick, cancelable, duration );

		this.SetDialog( dialog, listener );

		return dialog;
	}

	public UIDialogTetrisGame CreateTetrisGameDialog( int type,
		OnDialogClickListener listener = null,
		bool cancelable = true,
		int duration = 0
	){
		// Delegates with a reward of 0.
		return this.CreateTetrisGameDialog( type, 0, listener, cancelable, duration );
	}

	public UIDialogTetrisGame CreateTetrisGameDialog( int type, int reward,
		OnDialogClickListener listener = null,
		bool cancelable = true,
		int duration = 0
	){
		this.Cancel( DIALOG_TYPE_NORMAL, DIALOG_TYPE_REWARD );

		UIDialogTetrisGame dialog = this.Create< UIDialogTetrisGame, UIDialogTetrisGame >();

		dialog.Init( type, reward, this.OnDialogClick, cancelable, duration );

		this.SetDialog( dialog, listener );

		return dialog;
	}

	public UIDialogChangeGoods CreateChangeGoodsDialog(
		OnDialogClickListener listener = null,
		bool cancelable = true
	){
		this.Cancel( DIALOG_TYPE_NORMAL, DIALOG_TYPE_REWARD );

		UIDialogChangeGoods dialog = this.Create< UIDialogChangeGoods, UIDialogChangeGoods >();

		dialog.Init( this.OnDialogClick, cancelable, false, false, true );

		this.SetDialog( dialog, listener );

		return dialog;
	}

	public UIDialogLanguageSelect CreateLanguageSelectDialog( OnDialogClickListener listener = null,
		List< Language > languages = null,
		bool cancelable = true
	){
		// Only the normal slot is cancelled here, so a shown reward dialog stays up.
		this.Cancel( DIALOG_TYPE_NORMAL );

		UIDialogLanguageSelect dialog = this.Create< UIDialogLanguageSelect, UIDialogLanguageSelect >();

		dialog.Init( this.OnDialogClick, cancelable, false, false, true );
		// The list variant calls Activate with true, true, and the icons variant below with false,
		// false.
		dialog.Activate( languages, true, true );

		this.SetDialog( dialog, listener );

		return dialog;
	}

	public UIDialogLanguageSelectIcons CreateLanguageSelectDialogIcons( OnDialogClickListener listener = null,
		List< Language > languages = null,
		bool cancelable = true
	){
		this.Cancel( DIALOG_TYPE_NORMAL );

		UIDialogLanguageSelectIcons dialog = this.Create< UIDialogLanguageSelectIcons, UIDialogLanguageSelectIcons >();

		dialog.Init( this.OnDialogClick, cancelable, false, false, true );
		dialog.Activate( languages, false, false );

		this.SetDialog( dialog, listener );

		return dialog;
	}

	public UIDialogScrollText CreateScrollTextDialog( string key,
		OnDialogClickListener listener = null
	){
		// Only the normal slot is cancelled before the dialog is opened with the given key.
		this.Cancel( DIALOG_TYPE_NORMAL );

		UIDialogScrollText dialog = this.Create< UIDialogScrollText, UIDialogScrollText >();

		dialog.Init( key, this.OnDialogClick );

		this.SetDialog( dialog, listener );

		return dialog;
	}
}
