/*
 * Drives the example's Load inside the test process and checks the plugin by its effects: the
 * config file it rewrites, the log captured from the console, the items each character holds and
 * the pool the panel builds. Static state such as the item database and the GUILayout lists
 * carries over between tests.
 */
using Example;
using Photon.Pun;
using RandomItemGenerating;
using UnityEngine;
using Xunit;

namespace Tests
{
    // One process: the pool is copied once, and each load stops the previous host.
    public class JobTests
    {
        private const string ConfigPath = "BepInEx/config/" + Plugin.Id + ".cfg";

        // Loads the plugin as the example does, then runs a second; returns the log.
        private static string Load(string settings = "", Action then = null)
        {
            Directory.CreateDirectory("BepInEx/config");
            File.WriteAllText(ConfigPath, settings);
            StringWriter log = new StringWriter();
            // Log sources write to the console, so redirecting it captures the plugin's messages.
            Console.SetOut(log);
            Program.Load();
            then?.Invoke();
            MonoBehaviour.RunFrames(1);
            return log.ToString();
        }

        /// <summary>
        /// OfType drops the null names of empty slots.
        /// </summary>
        private static string[] Held(int player) => Program.Slots(Character.AllCharacters[player]).Select(slot => slot.item?.name).OfType<string>().ToArray();

        private static string[] Pool() => RandomItemGeneratingGUI.RandomItemGeneratingGUI.spawningRandomItemPool.Select(item => item.name).ToArray();

        [Fact]
        public void LoadBindsSettings()
        {
            Assert.Contains("Plugin RandomItemGenerating is loaded!", Load("SpawnTimerSeconds = 400\nToggleKey = F2"));
            Assert.Equal(6, File.ReadAllLines(ConfigPath).Length);
            // The stored 400 is saved as 300, held to the timer's range.
            Assert.Contains("SpawnTimerSeconds = 300", File.ReadAllText(ConfigPath));
            Assert.Equal(KeyCode.F2, Plugin.toggleKey);
            GameObject host = GameObject.Find("ItemSpawnerHost");
            Assert.NotNull(host.GetComponent<ItemSpawner.ItemSpawner>());
            Assert.NotNull(host.GetComponent<RandomItemGeneratingGUI.RandomItemGeneratingGUI>());
        }

        [Fact]
        public void TimedGiftGoesOnPastAFailure()
        {
            // A character with no player is placed first; the test expects a warning in the log
            // while the other characters still receive gifts.
            Assert.Contains("[Warning", Load("SpawnTimerSeconds = 5", () => Character.AllCharacters.Insert(0, new GameObject("Broken").AddComponent<Character>())));
            Character.AllCharacters.RemoveAt(0);
            Plugin.SpawnIntervalSeconds = 20;
            MonoBehaviour.RunFrames(15);
            // Over the next 15 seconds at a 20-second interval, each active player ends with two
            // items and the inactive third player with none.
            Assert.Equal([2, 2, 0], new[] { Held(0).Length, Held(1).Length, Held(2).Length });
            Assert.All(Held(0).Concat(Held(1)), name => Assert.Contains(name, Pool()));
        }

        [Fact]
        public void BackpackSlotThenFirstEmptySlot()
        {
            Load("", () => PhotonNetwork.LocalPlayer.IsMasterClient = false);
            // Ids 1 and 0 are Backpack and Rope: the first Backpack takes the backpack slot, the
            // second falls to an item slot, and the third Rope finds every slot full and is lost.
            foreach (int id in new[] { 1, 0, 1, 0, 0 })
                ItemSpawner.ItemSpawner.Spawn(ItemDatabase.Instance.Objects[id], Character.AllCharacters[0]);
            Assert.Equal(["Rope", "Backpack", "Rope", "Backpack"], Held(0));
        }

        [Fact]
        public void SameItemForAll()
        {
            Load("SameItemForAll = True\nSpawnTimerSeconds = 5");
            MonoBehaviour.RunFrames(15);
            Assert.Equal(Held(0), Held(1));
        }

        [Fact]
        public void NothingUnlessMasterOnlineWithCharacter()
        {
            Load("", () => PhotonNetwork.LocalPlayer.IsMasterClient = false);
            Assert.Empty(Held(1));
            Load("", () => PhotonNetwork.IsConnected = false);
            Assert.Empty(Held(1));
            Load("", () => Character.localCharacter = null);
            Assert.Empty(Held(1));
        }

        [Fact]
        public void PoolLeavesOutFilteredItems()
        {
            Load();
            // The test expects the second Rope, GoldenGrapplingHook and Cheat Compass to be left
            // out by default.
            Assert.Equal(["Rope", "Backpack", "Lantern"], Pool());
            Load("DisabledItems = Rope;Backpack;Lantern;Cheat Compass");
            // Every pooled name is disabled, so nothing is given.
            Assert.Empty(Held(0));
        }

        [Fact]
        public void Panel()
        {
            Load("", () => Input.pressed = Plugin.toggleKey);
            Assert.NotEmpty(GUILayout.Drawn);
            // Keys are control positions in OnGUI: 1 is the slider, 3 and 4 are the two filter
            // toggles, and 6 is the disabled-items field.
            GUILayout.Next[1] = 10;
            GUILayout.Next[3] = GUILayout.Next[4] = false;
            GUILayout.Next[6] = "Lantern";
            MonoBehaviour.RunFrames(1);
            Assert.Equal(["Rope", "Backpack", "Rope", "GoldenGrapplingHook", "Cheat Compass"], Pool());
            Assert.Contains("SpawnTimerSeconds = 10", File.ReadAllLines(ConfigPath));
            Input.pressed = Plugin.toggleKey;
            MonoBehaviour.RunFrames(1);
            // The second press closes the panel, so the last frame drew nothing.
            Assert.Empty(GUILayout.Drawn);
        }
    }
}
