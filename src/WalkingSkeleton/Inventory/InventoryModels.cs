using System.Collections.Generic;

namespace WalkingSkeleton.Inventory
{
    /// <summary>Composer input: what the screen feeds per compose.</summary>
    public sealed class InventoryInput
    {
        /// <summary>
        /// The lists start empty. Compose still tolerates Stacks or Items set to null, but a null
        /// Wallets list just means no currencies are shown.
        /// </summary>
        public List<WalletInput> Wallets = new List<WalletInput>();
        public List<StackInput> Stacks = new List<StackInput>();
        public List<GearInput> Items = new List<GearInput>();
        public long CarriedGrams;
        public long CapacityGrams;
    }

    /// <summary>Section of one composed view.</summary>
    public enum InventoryCategory
    {
        /// <summary>
        /// Other is where Compose puts unknown or missing category strings.
        /// </summary>
        Weapons,
        Armor,
        Consumables,
        Deployables,
        Materials,
        Currencies,
        Other
    }
}
