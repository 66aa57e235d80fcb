/*
 * SavingState lists the steps from not saving through selecting a storage device and opening a
 * container to being ready to load or create. StorageOperation names the action wanted:
 * initialize, save, load, or list maps.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using System.Timers;
using Microsoft.Xna.Framework;

namespace mayhem
{
    public enum SavingState
    {
        NotSaving,
        ReadyToSelectStorageDevice,
        SelectingStorageDevice,
        ReadyToOpenStorageContainer,
        OpeningStorageContainer,
        ReadyToLoadOrCreate
    }

    public enum StorageOperation
    {
        Initialize,
        SaveMap,
        LoadMap,
        ListMaps
    }
}
