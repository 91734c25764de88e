/*
 * Shows the unlock dialog at most once, on the first call made after Medium difficulty stops being
 * locked. The once-only flag lives in UnlockDialogStorage, so it outlasts this object. Showing the
 * dialog also sends difficulty-unlocked events for both Medium and Hard.
 */
using DrumsScripts.Common;
using DrumsScripts.Event;
using DrumsScripts.Screen;
using DrumsScripts.Sheet;

namespace DrumsScripts.UnlockDialog
{
	public class UnlockDialogManagerPersistent : UnlockDialogManager
	{
		private readonly SheetManager _sheetManager;
		private readonly ScreenManager _screenManager;
		private readonly UnlockDialogStorage _unlockDialogStorage;
		private readonly EventManager _eventManager;

		public UnlockDialogManagerPersistent(
			SheetManager sheetManager,
			ScreenManager screenManager,
			UnlockDialogStorage unlockDialogStorage,
			EventManager eventManager)
		{
			Precondition.CheckNotNull(sheetManager);
			Precondition.CheckNotNull(screenManager);
			Precondition.CheckNotNull(unlockDialogStorage);
			Precondition.CheckNotNull(eventManager);

			_sheetManager = sheetManager;
			_screenManager = screenManager;
			_unlockDialogStorage = unlockDialogStorage;
			_eventManager = eventManager;
		}

		public bool ShowUnlockDialogIfAppropriate(ScreenTransitionOrientation transitionOrientation = ScreenTransitionOrientation.Bottom)
		{
			// After MarkShown has run, every call returns here without asking the sheet manager
			// again.
			if (IsMediumUnlockDialogAlreadyShown())
			{
				return false;
			}

			// Only Medium is checked, and the null second argument is passed straight through;
			// Hard is announced below on the same condition.
			bool isMediumDifficultyUnlocked = !_sheetManager.IsSheetDifficultyLocked(SheetDifficulty.Medium, null);
			if (isMediumDifficultyUnlocked)
			{
				DisplayDialog(transitionOrientation);
				// The flag is stored right after the screen is asked to show, so the next call
				// returns false. The order is display, store, then the Medium and Hard events.
				_unlockDialogStorage.MarkShown();
				_eventManager.SendDifficultyUnlocked(SheetDifficulty.Medium);
				_eventManager.SendDifficultyUnlocked(SheetDifficulty.Hard);
				return true;
			}

			return false;
		}

		private bool IsMediumUnlockDialogAlreadyShown()
		{
			return _unlockDialogStorage.IsShown();
		}

		private void DisplayDialog(ScreenTransitionOrientation transitionOrientation = ScreenTransitionOrientation.Bottom)
		{
			_screenManager.ShowUnlockDialogScreen(transitionOrientation);
		}
		
	}
}
