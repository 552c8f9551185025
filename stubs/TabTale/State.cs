// Stand-in for the publisher SDK's state models (TabTale.IStateData, StateModel<T>,
// InventoryStateModel, SettingsStateModel, ModelSyncService) and two list helpers.
// A state is kept as LitJson text in Application.persistentDataPath/<state name>.json, so a
// record saved in one run is read back in the next.
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;

namespace TabTale
{
    public interface IStateData
    {
        string GetStateName();
        string ToLogString();
        IStateData Clone();
    }

    public static class StateStore
    {
        public static string PathOf(string stateName)
        {
            return Path.Combine(Application.persistentDataPath, stateName + ".json");
        }

        public static T Read<T>(string stateName) where T : new()
        {
            string path = PathOf(stateName);
            if (!File.Exists(path))
                return new T();
            try
            {
                return JsonMapper.ToObject<T>(File.ReadAllText(path));
            }
            catch (Exception e)
            {
                Debug.LogWarning("State " + stateName + " unreadable, starting fresh: " + e.Message);
                return new T();
            }
        }

        public static void Write(string stateName, object data)
        {
            string path = PathOf(stateName);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonMapper.ToJson(data));
        }
    }

    public class StateModel<T> where T : class, IStateData, new()
    {
        protected T _data;
        protected string _class;

        public StateModel()
        {
            _class = GetType().Name;
            Load();
        }

        public void Load()
        {
            _data = StateStore.Read<T>(new T().GetStateName());
        }

        public void Save()
        {
            StateStore.Write(_data.GetStateName(), _data);
        }
    }

    public class InventoryStateData : IStateData
    {
        public Dictionary<string, int> quantities = new Dictionary<string, int>();

        public string GetStateName()
        {
            return "InventoryState";
        }

        public string ToLogString()
        {
            return "InventoryState: " + quantities.Count + " items";
        }

        public IStateData Clone()
        {
            return new InventoryStateData { quantities = new Dictionary<string, int>(quantities) };
        }
    }

    public class InventoryStateModel : StateModel<InventoryStateData>
    {
        public int GetQuantity(string itemId)
        {
            int n;
            return _data.quantities.TryGetValue(itemId, out n) ? n : 0;
        }

        public bool HasItem(string itemId)
        {
            return GetQuantity(itemId) > 0;
        }

        public void SetQuantity(string itemId, int quantity)
        {
            _data.quantities[itemId] = quantity;
            Save();
        }
    }

    public class SettingsStateModel
    {
        public bool showingAds = true;

        public bool ShowingAds()
        {
            return showingAds;
        }
    }

    // Server sync of state models; nothing to sync here.
    public class ModelSyncService
    {
    }

    public static class CollectionExtensions
    {
        public static string ArrayString<T>(this IEnumerable<T> items)
        {
            var parts = new List<string>();
            foreach (var item in items)
                parts.Add(item == null ? "null" : item.ToString());
            return "[" + string.Join(",", parts) + "]";
        }

        public static List<T> Clone<T>(this List<T> items)
        {
            return new List<T>(items);
        }
    }
}
