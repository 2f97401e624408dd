/*
 * Builds a small world for the plugin and runs it from the console: Load fills the item database,
 * makes three characters and flags an online master client before adding the plugin object, and
 * Main runs the frames and prints the panel and each character's items.
 */
using Photon.Pun;
using RandomItemGenerating;
using UnityEngine;

namespace Example
{
    // The host's part: the game's items and players, the mod loader and the engine's frames.
    public static class Program
    {
        /// <summary>
        /// Stops the previous host, builds a world and loads the plugin. Items are added once, as
        /// ItemSpawner copies them when first touched.
        /// </summary>
        public static void Load()
        {
            // Rope is listed twice so that the name-based duplicate filter has a second copy to
            // drop.
            string[] names = { "Rope", "Backpack", "Rope", "GoldenGrapplingHook", "Cheat Compass", "Lantern" };
            // Starting at the database's count makes a repeated Load add nothing: after the first
            // load Count is 6, so the loop is skipped, and each id equals the item's index in the
            // list.
            for (ushort id = (ushort)ItemDatabase.Instance.Objects.Count; id < names.Length; id++)
            {
                Item item = new GameObject(names[id]).AddComponent<Item>();
                item.itemID = id;
                if (item.name == "Backpack") item.gameObject.AddComponent<Backpack>();
                ItemDatabase.Instance.Objects.Add(item);
            }
            // Find and the frame loop skip inactive objects, so the old host stops running.
            GameObject.Find("ItemSpawnerHost")?.SetActive(false);

            Character.AllCharacters.Clear();
            for (int i = 0; i < 3; i++)
            {
                Character character = new GameObject("Player " + i).AddComponent<Character>();
                character.player = new Player { itemSlots = [new(), new(), new()], backpackSlot = new() };
                // The third character is inactive but stays in AllCharacters.
                character.gameObject.SetActive(i < 2);
                Character.AllCharacters.Add(character);
            }
            Character.localCharacter = Character.AllCharacters[0];
            PhotonNetwork.IsConnected = PhotonNetwork.LocalPlayer.IsMasterClient = true;
            new GameObject("BepInEx").AddComponent<Plugin>();
        }

        public static IEnumerable<ItemSlot> Slots(Character character) => character.player.itemSlots.Append(character.player.backpackSlot);

        public static void Main(string[] args)
        {
            Load();
            Input.pressed = Plugin.toggleKey;
            // The default of 65 seconds is 260 quarter-second frames.
            MonoBehaviour.RunFrames(args.Length > 0 ? float.Parse(args[0]) : 65);
            foreach (var (text, value) in GUILayout.Drawn) Console.WriteLine($"{text} {value}");
            foreach (Character character in Character.AllCharacters)
                Console.WriteLine($"{character.name}: {string.Join(", ", Slots(character).Select(slot => slot.item?.name ?? "empty"))}");
        }
    }
}
