// Stand-in for the game's classes (items, characters, inventory slots) and the Photon network
// library (flags set by the host program).
using UnityEngine;

namespace Photon.Pun
{
    public static class PhotonNetwork
    {
        public static bool IsConnected;
        public static Realtime.Player LocalPlayer = new();
    }
}

namespace Photon.Realtime
{
    public class Player
    {
        public bool IsMasterClient;
    }
}

public class Item : MonoBehaviour
{
    public ushort itemID;
}

public class Backpack : MonoBehaviour { }

public class ItemInstanceData { }

public class ItemDatabase
{
    public static ItemDatabase Instance { get; } = new();

    public List<Item> Objects = new();
}

public class ItemSlot
{
    public Item item;

    public bool IsEmpty() => item == null;
}

public class BackpackSlot : ItemSlot { }

public class Character : MonoBehaviour
{
    public static List<Character> AllCharacters = new();
    public static Character localCharacter;

    public Player player;
}

public class Player
{
    public ItemSlot[] itemSlots;
    public BackpackSlot backpackSlot;

    // A backpack goes to the empty backpack slot, else an item to the first empty item slot.
    public void AddItem(ushort itemID, ItemInstanceData instanceData, ref ItemSlot slot)
    {
        Item item = ItemDatabase.Instance.Objects.First(i => i.itemID == itemID);
        slot = item.gameObject.GetComponent<Backpack>() && backpackSlot.IsEmpty() ? backpackSlot : itemSlots.FirstOrDefault(s => s.IsEmpty());
        if (slot != null) slot.item = item;
    }
}
