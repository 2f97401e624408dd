using RandomItemGenerating;
using System.Linq;
using UnityEngine;

namespace RandomItemGeneratingGUI
{
    /// <summary>
    /// The settings panel, toggled with the toggle key, and the pool the spawner draws from.
    /// </summary>
    public class RandomItemGeneratingGUI : MonoBehaviour
    {
        // Spelled as DisabledItems spells names.
        private static readonly string[] problematicItems = { "Skull", "GoldenGrapplingHook", "ScoutsHonor" };

        public static Item[] spawningRandomItemPool;

        private bool open;

        // Awake runs as the component is added, before the spawner's first cycle in Start.
        private void Awake()
        {
            BuildPool();
        }

        private static void BuildPool()
        {
            var pool = ItemSpawner.ItemSpawner.randomItemPool;
            string[] disabled = Plugin.disabledItems.Split(';');

            // A duplicate is found by its place in the whole pool, so the first of a name stays.
            spawningRandomItemPool = pool
                .Where((item, i) => !Plugin.removeDuplicateChessPieces || pool.FindIndex(other => other.name == item.name) == i)
                .Where(item => !disabled.Contains(item.name) && !(Plugin.RemoveProblematicItems && problematicItems.Contains(item.name)))
                .ToArray();
        }

        private void Update()
        {
            if (Input.GetKeyDown(Plugin.toggleKey)) open = !open;
        }

        private void OnGUI()
        {
            if (!open) return;

            GUILayout.Label($"Spawn timer: {Plugin.SpawnIntervalSeconds} s");
            Plugin.SpawnIntervalSeconds = (int)GUILayout.HorizontalSlider(Plugin.SpawnIntervalSeconds, 5, 300);
            Plugin.sameItemForAll = GUILayout.Toggle(Plugin.sameItemForAll, "Same item for all");
            Plugin.removeDuplicateChessPieces = GUILayout.Toggle(Plugin.removeDuplicateChessPieces, "Filter & disable unused duplicate items");
            Plugin.RemoveProblematicItems = GUILayout.Toggle(Plugin.RemoveProblematicItems, "Exclude problematic items");
            GUILayout.Label("Disabled items (separated by ;)");
            Plugin.disabledItems = GUILayout.TextField(Plugin.disabledItems);

            // The setters write through to the config; the pool is rebuilt only when a control
            // took a new value.
            if (GUI.changed) BuildPool();
        }
    }
}
