/*
 * Acts as the BepInEx entry point. Awake binds the config entries, stores itself and its logger in
 * statics, creates a host object that holds the spawner and the GUI and survives scene changes,
 * and then applies Harmony patches. The static properties wrap the config entries, so other
 * classes read current values and their setters write straight back to the entries. These
 * properties work only after Awake has set Instance.
 */
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using HarmonyLib;
using ItemSpawner;
using UnityEngine;

namespace RandomItemGenerating
{
    [BepInPlugin(Id, "RandomItemGenerating", "1.1.1")]
    public class Plugin : BaseUnityPlugin
    {
        /// <summary>
        /// Serves as the plugin GUID and, below, as the Harmony instance id.
        /// </summary>
        public const string Id = "com.Zalnevo.RandomItemGenerating";

        public static string Name => "RandomItemGenerating";
        public static string Version => "1.1.1";

        private ConfigEntry<int> configSpawnIntervalSeconds;
        private ConfigEntry<bool> configSameItemForAll;
        private ConfigEntry<bool> configRemoveDuplicateChessPieces;
        private ConfigEntry<bool> configRemoveProblematicItems;
        private ConfigEntry<string> configDisabledItems;
        private ConfigEntry<KeyCode> configToggleKey;

        internal static ManualLogSource Log { get; private set; }
        public static Plugin Instance { get; private set; }

        private void Awake()
        {
            //Binding the values in the Plugin config file.
            configToggleKey = Config.Bind("General", "ToggleKey", KeyCode.F1, "The button to toggle the Configuration GUI.");
            // The default is 30 seconds, and the acceptable range limits the value to 5 through
            // 300.
            configSpawnIntervalSeconds = Config.Bind("General", "SpawnTimerSeconds", 30, new ConfigDescription("The interval (in seconds) between item spawns.", new AcceptableValueRange<int>(5, 300)));
            configSameItemForAll = Config.Bind("General", "SameItemForAll", false, "If true, all players receive the same item ID for the current spawn cycle.");
            configRemoveDuplicateChessPieces = Config.Bind("General", "Filter&DisableUnusedDuplicateItems", true, "If true, this will filter and remove all duplicate chess pieces from the random spawn item pool");
            configRemoveProblematicItems = Config.Bind("General", "ExlcudeProblematicItems", true, "If true, this will filter and remove the Skull, Golden Grappling Hook, and Scouts Honor from random spawn item pool");
            // The default keeps the disabled items in one string, with semicolons between the
            // names.
            configDisabledItems = Config.Bind("General", "DisabledItems", "ScoutsHonor;Skull;Cheat Compass 1;Cheat Compass;Warp Compass;ScoutmasterSoul;RitualDagger;Passport;ClimbingChalk", "A list of all the items that are disabled");

            // Instance and Log are assigned before the host object is built, because the
            // components added there reach the config and the logger through these statics.
            Instance = this;

            Log = Logger;

            Log.LogInfo($"Plugin {Name} is loaded!");

            // Create a new empty GameObject to hold both scripts.
            GameObject spawnerGameObject = new GameObject("ItemSpawnerHost");

            // Add the ItemSpawner component.
            spawnerGameObject.AddComponent<ItemSpawner.ItemSpawner>();

            // Add the RandomItemGeneratingGUI component.
            spawnerGameObject.AddComponent<RandomItemGeneratingGUI.RandomItemGeneratingGUI>();

            // Prevent the GameObject from being destroyed when scenes change
            DontDestroyOnLoad(spawnerGameObject);

            // PatchAll applies every Harmony patch class declared in this assembly.
            Harmony harmony = new Harmony(Id);
            harmony.PatchAll();
        }

        /// <summary>
        /// Getter and setter both go through Plugin.Instance, so using them before Awake fails. The
        /// setter updates the live config entry.
        /// </summary>
        public static int SpawnIntervalSeconds
        {
            get => Plugin.Instance.configSpawnIntervalSeconds.Value;
            set => Plugin.Instance.configSpawnIntervalSeconds.Value = value;
        }

        public static bool sameItemForAll
        {
            get => Plugin.Instance.configSameItemForAll.Value;
            set => Plugin.Instance.configSameItemForAll.Value = value;
        }
        public static bool removeDuplicateChessPieces
        {
            get => Plugin.Instance.configRemoveDuplicateChessPieces.Value;
            set => Plugin.Instance.configRemoveDuplicateChessPieces.Value = value;
        }

        public static bool RemoveProblematicItems
        {
            get => Plugin.Instance.configRemoveProblematicItems.Value;
            set => Plugin.Instance.configRemoveProblematicItems.Value = value;
        }
        public static string disabledItems
        {
            get => Plugin.Instance.configDisabledItems.Value;
            set => Plugin.Instance.configDisabledItems.Value = value;
        }
        /// <summary>
        /// Read-only here, so the key can only be changed through the config entry itself.
        /// </summary>
        public static KeyCode toggleKey
        {
            get => Plugin.Instance.configToggleKey.Value;
        }
    }
}
