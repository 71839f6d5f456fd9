/*
 * Maps a dialog to its slot type: reward and help subclasses get their own slot, and every other
 * dialog goes to the normal slot.
 */
using Logger;

public static class DialogExtensions
{
	public static int GetDialogType( this UIDialog dialog )
	{
		if ( dialog is UIDialogReward )
			return DialogManager.DIALOG_TYPE_REWARD;
		else if ( dialog is UIDialogHelp )
			return DialogManager.DIALOG_TYPE_HELP;
		else
			return DialogManager.DIALOG_TYPE_NORMAL;
	}
}
