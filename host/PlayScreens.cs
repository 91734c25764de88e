using System;
using System.Collections.Generic;
using System.Linq;
using DrumsScripts.DifficultySelection;
using DrumsScripts.Drums;
using DrumsScripts.InGame;
using DrumsScripts.InGameNote;
using DrumsScripts.Pause;
using DrumsScripts.Result;
using DrumsScripts.Screen;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DrumsHost
{
    /// <summary>
    /// The parts of the in-game screen, difficulty selection, result and pause that the game reads and blank objects can't give.
    /// </summary>
    public static class PlayScreens
    {
        // Notes appear this long before their time; a press within half the validation time of a note is Good.
        public const float AnticipationTime = 2f;
        public const float DurationNoteValidation = 0.4f;

        // The drums of the in-game kit, in the order of its columns (OrderDrumViewList).
        private static readonly DrumId[] Drums =
        {
            DrumId.HitHatClosed, DrumId.Snare, DrumId.HiTom, DrumId.Kick, DrumId.MidTom, DrumId.LowTom, DrumId.Crash1
        };

        public static void Configure(ScreenManagerBehaviour manager)
        {
            var inGame = (InGameScreenBehaviour)Blank.Get(manager, "_inGameScreenBehaviour");
            ConfigureInGame(inGame, (Camera)Blank.Get(manager, "_drumsCamera"));
            ConfigureDifficultySelection((DifficultySelectionScreenBehaviour)Blank.Get(manager, "_difficultySelection"));
            ConfigureResult((ResultScreen)Blank.Get(manager, "_resultScreen"));
            BuildPause(inGame);
        }

        // Colours per column, one drum view per drum, the note prefab, the start message's animator, sizes.
        private static void ConfigureInGame(InGameScreenBehaviour screen, Camera camera)
        {
            Blank.Set(screen, "_colorNoteList", Enumerable.Repeat(Color.white, 7).ToList());
            Blank.Set(screen, "_colorColumnComboX5FireList", Enumerable.Repeat(Color.red, 7).ToList());
            Blank.Set(screen, "_colorColumnRaysAlphaList", Enumerable.Repeat(0.5f, 7).ToList());
            Blank.Set(screen, "_nbColumn", 7);
            Blank.Set(screen, "_anticipationTime", AnticipationTime);
            Blank.Set(screen, "_durationNoteValidation", DurationNoteValidation);
            screen.Camera = camera;
            screen.Canvas.gameObject.AddComponent<CanvasScaler>();
            var combo = (InGameComboController)Blank.Get(screen, "_inGameComboController");
            combo.Camera = camera;
            combo.Canvas.gameObject.AddComponent<CanvasScaler>();
            ((RectTransform)Blank.Get(screen, "_displayZone")).sizeDelta = new Vector2(14, 16);

            var drums = Blank.Make<Transform>("Drums", screen);
            Blank.Set(screen, "_drums", Drums.Select(id => Part<DrumView>("Drum" + id, drums, drum =>
            {
                drum.gameObject.AddComponent<Animator>();
                // The drum's picture on its own object; the next-note mark that the game never shows.
                Blank.Set(drum, "_image", drum.gameObject.AddComponent<Image>());
                var nextNote = Blank.Make<Image>("Drum" + id + "NextNote", drum);
                nextNote.gameObject.SetActive(false);
                Blank.Set(drum, "_nextNoteImage", nextNote);
                Blank.Set(drum, "_inGameScreenBehaviour", screen);
                Blank.Set(drum, "_drumId", id);
            })).ToList());

            Replace(screen, "_notePrefab", Part<NoteView>("Note", Blank.Assets.transform, note =>
            {
                note.InternalAnimator = Part<Animator>("NoteAnimation", note.transform, null);
                note.InternalAnimator.gameObject.AddComponent<NoteAnimationEventReceiver>().NoteView = note;
                note.NoteRenderer = Part<SpriteRenderer>("NoteRenderer", note.transform, null);
                note.NoteRenderer.sprite = Sprite.Create(new Texture2D(200, 100), new Rect(0, 0, 200, 100), new Vector2(0.5f, 0.5f));
                Blank.Set(note, "_trailImages", Enumerable.Range(0, 5).Select(_ => note.NoteRenderer.sprite).ToList());
            }));

            var message = (StartGameMessage)Blank.Get(screen, "_startMessage");
            Replace(screen, "_startMessageAnimator", message.gameObject.AddComponent<Animator>());
            Blank.Button(screen, "PlayPauseButton", screen, "TogglePlayPause");
        }

        private static void ConfigureDifficultySelection(DifficultySelectionScreenBehaviour screen)
        {
            Blank.Button(screen, "EasyButton", screen, "OnEasyClicked");
            Blank.Button(screen, "MediumButton", screen, "OnMediumClicked");
            Blank.Button(screen, "HardButton", screen, "OnHardClicked");
            Blank.Button(screen, "DifficultyBackButton", screen, "OnCatalogueClicked");
        }

        // Three stars to fill.
        private static void ConfigureResult(ResultScreen screen)
        {
            Blank.Set(screen, "_stars", Enumerable.Range(1, 3).Select(i => Blank.Make<Image>("Star" + i, screen)).ToList());
            Blank.Button(screen, "ResultNextButton", screen, "OnNextClicked");
            Blank.Button(screen, "ResultRestartButton", screen, "OnRestartClicked");
            Blank.Button(screen, "ResultCatalogueButton", screen, "OnGoToCatalogueClicked");
        }

        // The pause screen sits in the scene beside the in-game screen and shows itself when a sheet is paused.
        private static void BuildPause(InGameScreenBehaviour inGame)
        {
            var screen = Part<PauseScreen>("PauseScreen", (Transform)null, pause => Blank.Set(pause, "_inGameScreenBehaviour", inGame));
            ((Canvas)Blank.Get(screen, "_internalCanvas")).enabled = false;
            Blank.Button(screen, "PauseResumeButton", screen, "OnResumeClicked");
            Blank.Button(screen, "PauseRestartButton", screen, "OnRestartClicked");
            Blank.Button(screen, "PauseCatalogueButton", screen, "OnCatalogueClicked");
        }

        // A component whose fields named in setup are set before the rest is blank-filled.
        private static T Part<T>(string name, Transform parent, Action<T> setup) where T : Component
        {
            var gameObject = Blank.NewObject(name);
            if (parent != null)
            {
                gameObject.transform.SetParent(parent, false);
            }
            var component = gameObject.AddComponent<T>();
            setup?.Invoke(component);
            Blank.Fill(component);
            return component;
        }

        private static T Part<T>(string name, Component parent, Action<T> setup) where T : Component
        {
            return Part(name, parent.transform, setup);
        }

        // Puts value in a field instead of the blank object made for it.
        private static void Replace(Component owner, string field, Object value)
        {
            var old = Blank.Get(owner, field);
            Object.DestroyImmediate(old is Component component ? component.gameObject : (Object)old);
            Blank.Set(owner, field, value);
        }
    }
}
