/*
 * Registers the scene builders with SceneManager and, when a scene loads, builds its objects in
 * code. Components come from Blank, and the fields the game reads are set by reflection. Register
 * first registers the animations. It then registers either one named demo, returning before any
 * scene is added, or the onboarding prefabs plus scene 0 and scene 1. Scene 0 builds the
 * application graph from Options and the sheet resources. Scene 1 builds the drums scene graph
 * with its screen manager, repositories, colours and ads wrapper. Most children are created
 * inactive for the graphs to switch on themselves.
 */
using System.Collections.Generic;
using System.Linq;
using BRAROTIA.Ads;
using BRAROTIA.GameEvent;
using BRAROTIA.GameEvent.Settings;
using DrumsScripts.AdditionalContent;
using DrumsScripts.ApplicationFocus;
using DrumsScripts.ApplicationPackage;
using DrumsScripts.Async;
using DrumsScripts.Blur;
using DrumsScripts.Drums;
using DrumsScripts.DrumsScene;
using DrumsScripts.GlobalInput;
using DrumsScripts.Patch;
using DrumsScripts.Preview;
using DrumsScripts.Sample;
using DrumsScripts.Screen;
using DrumsScripts.Sheet;
using DrumsScripts.StartApplication;
using DrumsScripts.Store;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace DrumsHost
{
    /// <summary>
    /// The scenes, built in code: the objects the game references, with the list lengths and numbers it checks.
    /// </summary>
    public static class Scenes
    {
        // The game events end point of the GameEventSettings asset (a route of the servers' stand-in).
        public const string EventsEndPoint = "https://events.example/v1/events";

        /// <summary>
        /// Each id becomes one RawSheetMusicData whose easy, medium and hard files are loaded from
        /// Sheets/&lt;id&gt;/.
        /// </summary>
        private static readonly string[] SheetIds = { "basic_beat", "steady_groove", "bonus_groove", "premium_fill" };

        public static void Register(Options options)
        {
            Animations.Register();
            if (options.Demo != null)
            {
                // An unknown demo name stops startup with ArgumentException instead of falling
                // back to the game.
                if (!Demos.Register(options.Demo))
                {
                    throw new System.ArgumentException("no demo named " + options.Demo);
                }
                return;
            }
            Onboarding.Register();
            // The lambda captures options, so scene 0 is built only when SceneManager runs it, not
            // during Register.
            SceneManager.RegisterScene(0, "Splash", () => BuildApplication(options));
            SceneManager.RegisterScene(1, "Drums", BuildDrums);
        }

        // Scene 0: the application graph with the objects it switches on, and the splash screen.
        private static void BuildApplication(Options options)
        {
            // The graph's own object stays active, while each child made through Child starts
            // inactive.
            var graph = new GameObject("ApplicationGraph").AddComponent<ApplicationGraph>();

            var config = Child<ApplicationConfigBehaviour>("ApplicationConfig", graph);
            // The command-line flags go straight into the config's private fields.
            Blank.Set(config, "_godmodActivated", options.GodMode);
            Blank.Set(config, "_displayFpsCounter", options.Fps);

            var sheetRepository = Child<SheetRepositoryImpl>("SheetRepository", graph);
            Blank.Set(sheetRepository, "_rawSheetConfigListData", Resources.Load<TextAsset>("Sheets/sheets_config"));
            Blank.Set(sheetRepository, "_rawSheetData", SheetIds.Select(RawSheet).ToList());
            // An empty patch list is given rather than leaving the field unset.
            var patches = ScriptableObject.CreateInstance<PatchDataList>();
            patches.Patches = new List<PatchData>();
            Blank.Set(sheetRepository, "_patchDataList", patches);

            var sender = Child<GameEventSender>("GameEventSender", graph);
            // Production and development get the same end point, so the sender posts to it in
            // either mode.
            sender.InternalGameEventSettings.EndPointUrlForProduction = EventsEndPoint;
            sender.InternalGameEventSettings.EndPointUrlForDevelopment = EventsEndPoint;

            // The graph's fields are set only after every child exists, and each points at an
            // inactive child.
            Blank.Set(graph, "_applicationConfigBehaviour", config);
            Blank.Set(graph, "_sheetRepository", sheetRepository);
            Blank.Set(graph, "_gameEventSender", sender);
            Blank.Set(graph, "_internalAsyncJobExecutorBehaviour", Child<AsyncJobExecutorBehaviour>("AsyncJobExecutor", graph));
            Blank.Set(graph, "_additionalContentSynchronizer", Child<AdditionalContentSynchronizerImpl>("AdditionalContent", graph));
            Blank.Set(graph, "_applicationFocusManagerBehaviour", Child<ApplicationFocusManagerBehaviour>("ApplicationFocus", graph));

            // These two are top-level objects in the scene, not children of ApplicationGraph.
            new GameObject("StartApplicationGraph").AddComponent<StartApplicationGraph>();
            Blank.Make<StartApplicationScreen>("Splash");
        }

        // Scene 1: the drums scene graph and the screens.
        private static void BuildDrums()
        {
            var graph = new GameObject("DrumsSceneGraph").AddComponent<DrumsSceneGraph>();
            graph.InternalMainCamera = Blank.Make<Camera>("MainCamera");
            graph.InternalEventSystem = Blank.Make<EventSystem>("EventSystem");
            // The objects the graph switches on itself.
            graph.InternalScreenManagerBehaviour = Inactive(ScreenManagers.Build());
            graph.InternalSamplePackRepository = Inactive(SamplePacks());
            graph.InternalPreviewManager = Inactive(Blank.Make<PreviewManagerImpl>("PreviewManager"));
            graph.InternalApplicationStatusHolder = Inactive(Blank.Make<ApplicationStatusHolderBehaviour>("ApplicationStatusHolder"));
            graph.InternalAudioEngineFactory = Inactive(Blank.Make<BRAROTIA.Audio.AudioEngineFactory>("AudioEngineFactory"));
            graph.InternalBlurManagerBehaviour = Inactive(Blank.Make<BlurManagerBehaviour>("BlurManager"));
            graph.InternalGlobalInputManager = Inactive(Blank.Make<GlobalInputManagerImpl>("GlobalInput"));
            Blank.Set(graph, "_inAppEventSenderIos", Inactive(Blank.Make<InAppEventSenderIOS>("InAppEventSenderIOS")));
            Blank.Set(graph, "_drumColorManager", Inactive(DrumColors()));
            // The ads wrapper and the consent dialog are assigned without being deactivated.
            graph.InternalMoPubWrapper = MoPub();
            graph.InternalConsentDialog = DialogScreens.ConsentDialog();
            // This runs after the screen manager is assigned, so the screens are built onto the
            // already inactive manager.
            ScreenManagers.BuildScreens(graph.InternalScreenManagerBehaviour);
        }

        private static T Inactive<T>(T component) where T : Component
        {
            component.gameObject.SetActive(false);
            return component;
        }

        // The ads wrapper with its configuration and the placements the game names.
        private static BRAROTIAMoPubWrapper MoPub()
        {
            var wrapper = Blank.Make<BRAROTIAMoPubWrapper>("MoPubWrapper");
            wrapper.Configuration.Interstitials = true;
            wrapper.Configuration.RewardedVideos = true;
            // Two placements are given: one rewarded video and one interstitial.
            wrapper.PlacementsContainer.ApplicationPlacements = new List<Placement>
            {
                Placement<BRAROTIAMoPubPlacement_RewardVideo>("DrumsBrarotiaRewardVideoPlacement"),
                Placement<BRAROTIAMoPubPlacement_Interstitial>("DrumsBrarotiaMopubHomeInterstitial")
            };
            return wrapper;
        }

        private static Placement Placement<T>(string name) where T : Placement
        {
            var placement = ScriptableObject.CreateInstance<T>();
            // Blank fields are filled first, and only then are the name and ids assigned.
            Blank.Fill(placement);
            placement.name = name;
            // Both Android ids are the lower-cased name, for example
            // "DrumsBrarotiaRewardVideoPlacement" becomes "drumsbrarotiarewardvideoplacement".
            placement.InternalPlacementIdAndroidBRAROTIA = name.ToLowerInvariant();
            placement.InternalPlacementIdAndroid = name.ToLowerInvariant();
            return placement;
        }

        public static T Child<T>(string name, Component parent) where T : Component
        {
            // The child is made under parent's object and then deactivated before it is returned.
            var child = Blank.Make<T>(name, parent);
            child.gameObject.SetActive(false);
            return child;
        }

        private static RawSheetMusicData RawSheet(string id)
        {
            var data = ScriptableObject.CreateInstance<RawSheetMusicData>();
            data.SheetMusicId = id;
            data.EasySheetMusicFile = Resources.Load<TextAsset>("Sheets/" + id + "/easy");
            data.MediumSheetMusicFile = Resources.Load<TextAsset>("Sheets/" + id + "/medium");
            data.HardSheetMusicFile = Resources.Load<TextAsset>("Sheets/" + id + "/hard");
            return data;
        }

        private static SamplePackRepositoryImpl SamplePacks()
        {
            var repository = Blank.Make<SamplePackRepositoryImpl>("SamplePackRepository");
            var packs = new List<SamplePackData>();
            // The five pack ids each get one SamplePackData, blank-filled and then given its id.
            foreach (var id in new[] { SamplePackId.SamplePackIdRock, SamplePackId.SamplePackIdJazz, SamplePackId.SamplePackIdElectro, SamplePackId.SamplePackIdMetal, SamplePackId.SamplePackIdPercu })
            {
                var pack = ScriptableObject.CreateInstance<SamplePackData>();
                Blank.Fill(pack);
                pack.SamplePackId = id;
                packs.Add(pack);
            }
            Blank.Set(repository, "_samplePackCovers", packs);
            return repository;
        }

        private static DrumColorManagerImpl DrumColors()
        {
            var manager = Blank.Make<DrumColorManagerImpl>("DrumColors");
            // Maps each colour field of the manager to the drum it colours, seven entries in all.
            var drums = new Dictionary<string, DrumId>
            {
                ["_hiHatColor"] = DrumId.HitHatClosed, ["_snareColor"] = DrumId.Snare, ["_hiTomColor"] = DrumId.HiTom,
                ["_kickColor"] = DrumId.Kick, ["_midTomColor"] = DrumId.MidTom, ["_lowTomColor"] = DrumId.LowTom,
                ["_crashColor"] = DrumId.Crash1
            };
            foreach (var drum in drums)
            {
                // Each colour field's object is read back through Get and given its own _drumId,
                // so every colour entry knows which drum it belongs to.
                Blank.Set(Blank.Get(manager, drum.Key), "_drumId", drum.Value);
            }
            return manager;
        }
    }
}
