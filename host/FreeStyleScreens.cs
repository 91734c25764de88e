using System.Collections.Generic;
using DrumsScripts.Catalogue;
using DrumsScripts.Common.TableView;
using DrumsScripts.Drums;
using DrumsScripts.DrumSelection;
using DrumsScripts.FreeStyle;
using DrumsScripts.FreeStyleCatalogue;
using DrumsScripts.FreeStylePlayer;
using DrumsScripts.Screen;
using UnityEngine;
using UnityEngine.UI;

namespace DrumsHost
{
    /// <summary>
    /// The parts of free style, drum selection and the free-style catalogue that the game reads and blank objects can't give.
    /// </summary>
    public static class FreeStyleScreens
    {
        // The drums of the free-style kit (the sibling orders of FreeStyleScreen name these eight).
        private static readonly DrumId[] Drums =
        {
            DrumId.Crash1, DrumId.Ride, DrumId.HitHatClosed, DrumId.Snare, DrumId.HiTom, DrumId.MidTom, DrumId.LowTom, DrumId.Kick
        };

        public static void Configure(ScreenManagerBehaviour manager)
        {
            ConfigureFreeStyle((FreeStyleScreen)Blank.Get(manager, "_freeStyleScreen"));
            ConfigureDrumSelection((DrumSelectionScreen)Blank.Get(manager, "_drumSelection"));
            ConfigureCatalogue((FreeStyleCatalogueScreenBehavior)Blank.Get(manager, "_freeStyleCatalogueScreenBehaviorPrefab"));
            ConfigureCataloguePreview(((GameObject)Blank.Get(manager, "_catalogueScreenPrefab")).GetComponent<CatalogueScreen>());
        }

        // One drum view per drum, with the animator and image it reads on its own object; the player's buttons and seek bar.
        private static void ConfigureFreeStyle(FreeStyleScreen screen)
        {
            var drums = new List<FreeStyleDrumView>();
            foreach (var drumId in Drums)
            {
                var drum = Blank.Make<FreeStyleDrumView>("FreeDrum" + drumId, screen);
                drum.gameObject.AddComponent<Animator>();
                drum.gameObject.AddComponent<Image>();
                Blank.Set(drum, "_drumId", drumId);
                drums.Add(drum);
            }
            Blank.Set(screen, "_drums", drums);
            Blank.Make<FreeDrumRightMarginBehaviour>("DrumsArea", screen);
            Blank.Button(screen, "FreeStyleCatalogueButton", screen, "OnGoCatalogueButtonClicked");
            Blank.Button(screen, "FreeStyleStoreButton", screen, "OnGoStoreButtonClicked");
            Blank.Button(screen, "FreeStyleDrumsListButton", screen, "OnGoDrumsListButtonClicked");

            var player = (FreeStylePlayerViewBehaviour)Blank.Get(screen, "_player");
            Blank.Button(player, "FreeStyleImportButton", player, "OnImportMusicButtonClicked");
            Blank.Button(((GameObject)Blank.Get(player, "_playPauseContainer")).transform, "FreeStylePlayPauseButton", player, "OnPlayPauseButtonClicked");
            var slider = (Slider)Blank.Get(player, "_progressSlider");
            slider.name = "FreeStyleSeekBar";
            slider.onValueChanged.AddPersistentListener(player, "OnSeekBarProgressChanged");
            slider.gameObject.AddComponent<SeekBarDrag>();
            Blank.Make<AudioMonitor>("Audio", screen);
        }

        // The pack item prefab, pressed through a button named after its pack.
        private static void ConfigureDrumSelection(DrumSelectionScreen screen)
        {
            Object.DestroyImmediate(((Component)Blank.Get(screen, "_itemPrefab")).gameObject);
            var item = Blank.Prefab<DrumSelectionItemViewBehaviour>("DrumSelectionItem");
            item.gameObject.AddComponent<Button>().onClick.AddPersistentListener(item, "OnClicked");
            item.gameObject.AddComponent<NamedAfterText>().Prefix = "Pack";
            Blank.Set(screen, "_itemPrefab", item);
            Blank.Button(screen, "DrumSelectionBackButton", screen, "OnBackClicked");
        }

        // The table's cells: a TableViewCell with the row wrapper, whose sheet row and store row are prefabs of their own.
        private static void ConfigureCatalogue(FreeStyleCatalogueScreenBehavior screen)
        {
            var table = (TableView)Blank.Get(screen, "_tableView");
            ((RectTransform)table.transform).sizeDelta = new Vector2(1080, 1920);
            Object.DestroyImmediate(table.CellPrefab);
            Object.DestroyImmediate(table.FooterPrefab);
            table.FooterPrefab = null;

            var row = Blank.Prefab<FreeStyleCatalogueRowViewBehaviour>("FreeStyleCatalogueRow");
            var rowButton = (Button)Blank.Get(row, "_rowButton");
            rowButton.onClick.AddPersistentListener(row, "OnRowClicked");
            var names = row.gameObject.AddComponent<NamedAfterSheet>();
            names.Prefix = "Free";
            names.Row = rowButton;
            names.Preview = Blank.Button(row, "PreviewButton", row, "OnPreviewClicked");

            var cell = Blank.Prefab<TableViewCell>("FreeStyleCatalogueCell");
            var wrapper = cell.gameObject.AddComponent<FreeStyleCatalogueRowWrapperViewBehaviour>();
            Blank.Set(wrapper, "_freeStyleCatalogueRowViewBehaviourPrefab", row);
            var storeRow = Blank.Prefab<CatalogueRowStoreViewBehaviour>("FreeStyleCatalogueStoreRow");
            ((Image)Blank.Get(storeRow, "_rowImage")).name = "StoreRow";
            Blank.Set(wrapper, "_catalogueRowStoreViewBehaviourPrefab", storeRow);
            table.CellPrefab = cell.gameObject;
            Blank.Button(screen, "FreeStyleCatalogueBackButton", screen, "OnBackClicked");
            Blank.Make<AudioMonitor>("Audio", screen);
        }

        // The main catalogue's sheet rows (the table is the catalogue's own): a preview button named Preview_id.
        private static void ConfigureCataloguePreview(CatalogueScreen screen)
        {
            var cell = screen.TableView.CellPrefab;
            var row = (CatalogueRowSheetViewBehaviour)Blank.Get(cell.GetComponent<CatalogueRowWrapperViewBehaviour>(), "_catalogueRowSheetViewBehaviourPrefab");
            row.gameObject.AddComponent<NamedAfterSheet>().Preview = Blank.Button(row, "PreviewButton", row, "OnPreviewClicked");
            Blank.Make<AudioMonitor>("Audio", screen);
        }
    }

    /// <summary>
    /// Not part of the game: a line of the audio stand-in's record (last sample started, the music player) that `screen` prints.
    /// </summary>
    public class AudioMonitor : MonoBehaviour
    {
        private Text _text;

        private void Awake()
        {
            _text = gameObject.AddComponent<Text>();
        }

        private void LateUpdate()
        {
            var played = Java.MusicGaming.SamplerUnit.Played;
            var engines = Java.MusicGaming.AudioEngine.Engines;
            var music = engines.Count > 0 && engines[0].MultiPlayer != null ? engines[0].MultiPlayer.Players[0] : null;
            _text.text = "sample " + (played.Count > 0 ? played[played.Count - 1] + " (" + played.Count + ")" : "none") + ", music " +
                         (music?.File == null ? "none" : System.IO.Path.GetFileName(music.File) + " " + music.Position.ToString("0.0") + "/" +
                                                         music.Duration.ToString("0.0") + " s" + (music.Playing ? " playing" : ""));
        }
    }

    /// <summary>
    /// The finger on the player's seek bar: a drag sets the slider's value (its listeners hear it).
    /// </summary>
    public class SeekBarDrag : MonoBehaviour
    {
        public void Drag(float value)
        {
            GetComponent<Slider>().value = value;
        }
    }

    /// <summary>
    /// Names a list item after its title text (Prefix + title), so a typed command can press one item among copies.
    /// </summary>
    public class NamedAfterText : MonoBehaviour
    {
        public string Prefix;

        private void LateUpdate()
        {
            var title = GetComponentInChildren<Text>();
            if (title != null && !string.IsNullOrEmpty(title.text))
            {
                name = Prefix + title.text.Replace(" ", "");
            }
        }
    }

    /// <summary>
    /// Names a catalogue row's buttons after the sheet it shows (Prefix + Sheet_id, Prefix + Preview_id), so a typed command
    /// can press one row among the table's cells.
    /// </summary>
    public class NamedAfterSheet : MonoBehaviour
    {
        public string Prefix = "";
        public Button Row;
        public Button Preview;

        private void LateUpdate()
        {
            var row = GetComponent<FreeStyleCatalogueRowViewBehaviour>() ?? (MonoBehaviour)GetComponent<CatalogueRowSheetViewBehaviour>();
            var presenter = Blank.Get(row, "_presenter");
            if (presenter != null && (Blank.Get(presenter, row is CatalogueRowSheetViewBehaviour ? "_model" : "_sheet") is DrumsScripts.Sheet.Sheet sheet))
            {
                if (Row != null)
                {
                    Row.name = Prefix + "Sheet_" + sheet.GetId();
                }
                Preview.name = Prefix + "Preview_" + sheet.GetId();
            }
        }
    }
}
