/*
 * Gives items to every active character on a timer. Start records the first spawner as Instance
 * and starts an endless coroutine; each cycle, only the master client picks items from the GUI's
 * spawn pool and adds them to each character's inventory. The interval and same-item setting are
 * read from Plugin's static properties on every cycle, so changes apply from the next cycle.
 * Exceptions in any step are logged as warnings and the loop keeps running.
 */
using Photon.Pun;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ItemSpawner
{
    public class ItemSpawner : MonoBehaviour
    {
        public static ItemSpawner Instance { get; private set; }
        /// <summary>
        /// One shared generator serves every pick, so picks from back-to-back cycles do not restart
        /// the same sequence.
        /// </summary>
        private static readonly System.Random random = new System.Random();

        public static List<Item> randomItemPool = new List<Item>(ItemDatabase.Instance.Objects);

        private void Start()
        {
            // Only the first started spawner becomes Instance; a later one does not replace it.
            if (Instance == null) Instance = this;

            RandomItemGenerating.Plugin.Log.LogInfo("Starting to spawn items soon");
            StartCoroutine(SpawnRoutine());
        }

        private IEnumerator SpawnRoutine()
        {
            while (true)
            {
                // The catch sits inside the loop because C# does not allow yield return inside a
                // try that has a catch, and it keeps one failed cycle from ending the coroutine.
                try { if (PhotonNetwork.LocalPlayer.IsMasterClient) SpawnARandomItem(); }
                catch (Exception ex) { RandomItemGenerating.Plugin.Log.LogWarning("[ERROR] Spawning logic failed: " + ex.Message); }

                // The interval is read again on every pass, so a changed setting applies after the
                // current wait ends.
                yield return new WaitForSeconds(RandomItemGenerating.Plugin.SpawnIntervalSeconds);
            }
        }

        public void SpawnARandomItem()
        {
            try
            {
                Item item = null;

                // With an empty pool nothing is picked, and the cycle passes without giving any
                // items.
                if (RandomItemGeneratingGUI.RandomItemGeneratingGUI.spawningRandomItemPool.Length != 0)
                {
                    var playerCharacters = Character.AllCharacters
                        .Where(plr => plr != null && plr.gameObject.activeSelf)
                        .ToList();

                    for (int i = 0; i < playerCharacters.Count; i++)
                    {
                        // With sameItemForAll on, only index 0 picks and later characters reuse
                        // that item; for three characters that is one pick shared by all, against
                        // three separate picks with it off. Next's upper bound is exclusive, so
                        // every index in the pool can be chosen.
                        if (i == 0 || RandomItemGenerating.Plugin.sameItemForAll == false)
                        {
                            item = RandomItemGeneratingGUI.RandomItemGeneratingGUI.spawningRandomItemPool[random.Next(0, RandomItemGeneratingGUI.RandomItemGeneratingGUI.spawningRandomItemPool.Length)];
                        }
                        Spawn(item, playerCharacters[i]);
                    }
                }
            }
            catch (Exception ex)
            {
                RandomItemGenerating.Plugin.Log.LogWarning($"Finding random item to spawn failed: {ex.Message}");
            }
        }

        public static void Spawn(Item item, Character player)
        {
            // Does nothing unless connected to Photon and a local character exists.
            if (!PhotonNetwork.IsConnected || !Character.localCharacter) return;

            try
            {
                // A backpack goes to an empty backpack slot. Otherwise, including a backpack when
                // that slot is full, the loop only checks whether any regular slot is free, and
                // AddItem decides which slot gets the item. With no free slot, nothing is added.
                if (item.gameObject.GetComponent<Backpack>() != null && player.player.backpackSlot.IsEmpty())
                {
                    ItemSlot back = default;
                    player.player.AddItem(item.itemID, null, ref back);
                }
                else
                {
                    for (var i = 0; i < player.player.itemSlots.Length; i++)
                    {
                        if (player.player.itemSlots[i].IsEmpty())
                        {
                            ItemSlot check = default;
                            player.player.AddItem(item.itemID, null, ref check);
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // item?.name keeps a null item from throwing again while the message is built.
                RandomItemGenerating.Plugin.Log.LogWarning($"Finding random item to spawn failed for item '{item?.name}':\n{ex}");
            }
        }
    }
}
