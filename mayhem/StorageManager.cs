/*
 * Runs save, load and list requests against XNA storage as a polled state machine.
 * CreateStorageRequest records the operation and picks the starting state. UpdateStorage must then
 * be called repeatedly, and each call advances at most one step. The steps are: show the device
 * selector, wait for it, open the container, wait for it, and finally perform the operation and
 * dispose of the container. Results reach callers through the static fields mapsAvailable and
 * listingCompleted, or loadedMap and loadingCompleted, which callers poll.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework.Storage;
using System.IO.IsolatedStorage;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace mayhem
{
    public class StorageManager
    {                 
        StorageDevice storageDevice;

        IAsyncResult asyncResult;
        StorageContainer storageContainer;
                
        SavingState savingState = SavingState.NotSaving;
        StorageOperation operation = StorageOperation.Initialize;

        /// <summary>
        /// Container name passed to BeginOpenContainer. All maps live inside it.
        /// </summary>
        string containerName = "AuraCraft";
        public static string MAP_FILE_PREFIX = "map_";

        /// <summary>
        /// Created once at static initialisation, so getInstance normally just returns this object.
        /// </summary>
        private static StorageManager _instance = new StorageManager();

        /// <summary>
        /// Static handoff fields shared with callers. The completion flags are set to true here but
        /// are not cleared anywhere in this class.
        /// </summary>
        public static MapEditor.MapData mapToSave = null;

        public static bool listingCompleted = false;
        public static List<string> mapsAvailable = new List<string>();
                
        public static string mapToLoad = "";
        public static bool loadingCompleted = false;
        public static MapEditor.MapData loadedMap = null;
        

        // This class is a singleton
        private StorageManager() { }

        // GetInstance method using lazy instantiation
        public static StorageManager getInstance()
        {
            if (_instance == null)
            {
                _instance = new StorageManager();
            }
            return _instance;
        }

        #region Properties
        public SavingState SavingState { get { return savingState; } }

        public StorageOperation Operation { get { return operation; } }
        #endregion

        #region methods
        public void CreateStorageRequest(StorageOperation operation)
        {
            this.operation = operation;

            //check to see if we have a device
            if (storageDevice == null || !storageDevice.IsConnected)
            {
                this.savingState = SavingState.ReadyToSelectStorageDevice;
            }
            else
            {
                this.savingState = SavingState.ReadyToOpenStorageContainer;
            }
        }

        public void UpdateStorage(PlayerIndex playerIndex)
        {
            switch (savingState)
            {
                case SavingState.ReadyToSelectStorageDevice:
                    // Only show the storage device selector if the 
                    // guide is not currently active
                    if (!Guide.IsVisible)
                    {
                        asyncResult =
                             StorageDevice.BeginShowSelector(playerIndex, null, null);
                        savingState = SavingState.SelectingStorageDevice;
                    }
                    break;

                case SavingState.SelectingStorageDevice:

                    // Polls the async selector. The state does not advance until it completes, and
                    // the device stays null if the user cancels.
                    if (asyncResult.IsCompleted)
                    {
                        this.storageDevice = StorageDevice.EndShowSelector(asyncResult);
                        this.savingState = SavingState.ReadyToOpenStorageContainer;
                    }
                    break;

                case SavingState.ReadyToOpenStorageContainer:
                    // With no connected device, the state stays here and is retried on each call.
                    // It does not return to device selection.
                    if (storageDevice == null || !storageDevice.IsConnected)
                        break;

                    this.asyncResult = this.storageDevice.BeginOpenContainer(containerName, null, null);

                    //clear out the map list
                    if (operation == StorageOperation.ListMaps)
                    {
                        mapsAvailable.Clear();
                    }

                    this.savingState = SavingState.OpeningStorageContainer;
                    break;

                case SavingState.OpeningStorageContainer:
                    if (asyncResult.IsCompleted)
                    {
                        this.storageContainer = storageDevice.EndOpenContainer(asyncResult);

                        // Now that the container is available, we can save or load
                        savingState = SavingState.ReadyToLoadOrCreate;
                    }
                    break;
                case SavingState.ReadyToLoadOrCreate:
                    // A null container sends the machine back to reopen it.
                    if (storageContainer == null)
                    {
                        savingState = SavingState.ReadyToOpenStorageContainer;
                        break;
                    }

                    try
                    {
                        if (operation == StorageOperation.SaveMap)
                        {
                            SaveMap();
                        }
                        else if (operation == StorageOperation.LoadMap)
                        {
                            loadedMap = LoadMap();
                            loadingCompleted = true;
                        }
                        else if (operation == StorageOperation.ListMaps)
                        {
                            mapsAvailable.Clear();
                            string[] maps = ListFiles();
                            if (maps != null)
                            {
                                foreach (string s in maps)
                                {
                                    mapsAvailable.Add(s);
                                }
                            }
                            listingCompleted = true;
                        }
                        savingState = SavingState.NotSaving;
                    }
                    catch (IOException e)
                    {
                        System.Console.WriteLine(e.StackTrace);
                    }
                    finally
                    {
                        // Close the container, saving data to the disk
                        // if the container was used.
                        this.storageContainer.Dispose();
                        this.storageContainer = null;
                        savingState = SavingState.NotSaving;
                    }
                    break;
            }
        }

        /// <summary>
        /// Deletes a file if it exists.
        /// </summary>
        private void DeleteExisting(string fileName)
        {
            // The existence check avoids deleting a file that is not there.
            if (storageContainer.FileExists(fileName))
            {
                storageContainer.DeleteFile(fileName);
            }
        }

        private void SaveMap()
        {
            savingState = SavingState.NotSaving;
        }

        private MapEditor.MapData LoadMap()
        {
            return null;          
        }

        private String[] ListFiles()
        {
            // The wildcard matches names that begin with MAP_FILE_PREFIX.
            string[] files = storageContainer.GetFileNames("map_*");
            savingState = SavingState.NotSaving;
            return files;
        }

        public void LoadOrCreate()
        {
        }
        #endregion

    }
}
