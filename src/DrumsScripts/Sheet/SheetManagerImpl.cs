/*
 * Serves as the front for the sheet catalogue: it reads sheets from the repository, applies
 * subscription rules from the in-app manager and difficulty rules from the unlock strategy, and
 * relays events. The constructor subscribes to the in-app lock and unlock callbacks, both of which
 * raise SheetLockStatesChangedEvent, and to the repository's load event, which is raised again as
 * OnSheetsLoaded.
 */
using System;
using System.Collections.Generic;
using DrumsScripts.Common;
using DrumsScripts.Store;
using UnityEngine;

namespace DrumsScripts.Sheet
{
    public class SheetManagerImpl : SheetManager
    {
        public event Action SheetLockStatesChangedEvent;
        public event Action OnSheetsLoaded;

        private readonly SheetRepository _sheetRepository;
        private readonly InAppManager _inAppManager;
        private readonly SheetDifficultyUnlockStrategy _sheetDifficultyUnlockStrategy;

        public SheetManagerImpl(SheetRepository sheetRepository, InAppManager inAppManager, SheetDifficultyUnlockStrategy sheetDifficultyUnlockStrategy)
        {
            Precondition.CheckNotNull(sheetRepository);
            Precondition.CheckNotNull(inAppManager);
            Precondition.CheckNotNull(sheetDifficultyUnlockStrategy);

            _sheetRepository = sheetRepository;
            _inAppManager = inAppManager;
            _sheetDifficultyUnlockStrategy = sheetDifficultyUnlockStrategy;

            _inAppManager.OnInAppsLockedDelegate += InAppManagerOnOnInAppsLockedDelegate;
            _inAppManager.OnInAppsUnlockedDelegate += InAppManagerOnOnInAppsUnlockedDelegate;
            _sheetRepository.OnSheetsLoaded += OnSheetLoadedEvent;
        }

        public Sheet GetSheet(string sheetMusicId)
        {
            return _sheetRepository.GetSheet(sheetMusicId);
        }

        public List<Sheet> GetAllSheets()
        {
            return _sheetRepository.GetAllSheets();
        }

        /// <summary>
        /// Free sheets are always open, Rewarded and Vip sheets are open only while IsSubscribe is
        /// true, and any other type throws.
        /// </summary>
        public bool IsSheetUnlocked(Sheet sheet)
        {
            switch (sheet.GetSheetType())
            {
                case SheetType.Free:
                    return true;
                case SheetType.Rewarded:
                case SheetType.Vip:
                    return _inAppManager.IsSubscribe();
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public bool IsSheetDifficultyLocked(SheetDifficulty sheetDifficulty, Sheet sheet)
        {
            // The repository's test sheet has every difficulty open; a null sheet skips this check
            // and goes straight to the strategy.
            if (sheet != null && sheet.GetId() == _sheetRepository.GetSheetTestId())
            {
                return false;
            }

            // The strategy counts stars over the whole catalogue, not only this sheet.
            List<Sheet> sheets = GetAllSheets();
            return _sheetDifficultyUnlockStrategy.IsSheetDifficultyLocked(sheetDifficulty, sheets);
        }

        /// <summary>
        /// Subscribers cycle through every sheet, while others skip Vip sheets but still get
        /// Rewarded ones.
        /// </summary>
        public Sheet GetNextSheetPlayable(Sheet sheet)
        {
            List<Sheet> sheets = GetAllSheets();
            return _inAppManager.IsSubscribe()
                ? Sheet.GetNextSheet(sheets, sheet)
                : Sheet.GetNextSheet(sheets, sheet, SheetType.Vip);
        }

        /// <summary>
        /// True only for a Rewarded sheet while the user is not subscribed; Free and Vip sheets
        /// never need the video.
        /// </summary>
        public bool IsSheetRequieringRewardVideo(Sheet sheet)
        {
            switch (sheet.GetSheetType())
            {
                case SheetType.Free:
                    return false;
                case SheetType.Rewarded:
                    return !_inAppManager.IsSubscribe();
                case SheetType.Vip:
                    return false;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public Color GetColor(SheetDifficulty sheetDifficulty)
        {
            return SheetDifficultyHelper.GetColor(sheetDifficulty);
        }

        public bool AreSheetLoaded()
        {
            return _sheetRepository.AreSheetLoaded();
        }

        #region InappManager Callback

        /// <summary>
        /// The in-app id is ignored, so any unlock or lock raises the same event.
        /// </summary>
        private void InAppManagerOnOnInAppsUnlockedDelegate(string inappid)
        {
            SendSampleLockStatesChangedEvent();
        }

        private void InAppManagerOnOnInAppsLockedDelegate(string inappid)
        {
            SendSampleLockStatesChangedEvent();
        }

        #endregion

        /// <summary>
        /// The null check avoids a NullReferenceException when nothing is subscribed.
        /// </summary>
        private void SendSampleLockStatesChangedEvent()
        {
            if (SheetLockStatesChangedEvent != null)
            {
                SheetLockStatesChangedEvent();
            }
        }

        private void OnSheetLoadedEvent()
        {
            if (OnSheetsLoaded != null)
            {
                OnSheetsLoaded();
            }
        }
    }
}
