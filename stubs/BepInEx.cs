// Stand-in for the BepInEx mod loader: plugin base, log, and the settings file of Key = value
// lines in BepInEx/config/<plugin id>.cfg under the current folder.
using System.ComponentModel;
using System.Reflection;
using BepInEx.Configuration;
using BepInEx.Logging;

namespace BepInEx
{
    public class BepInPlugin(string GUID, string Name, string Version) : Attribute
    {
        internal readonly string Id = GUID, Title = Name;
    }

    public class BaseUnityPlugin : UnityEngine.MonoBehaviour
    {
        public ConfigFile Config { get; }
        protected ManualLogSource Logger { get; }

        protected BaseUnityPlugin()
        {
            BepInPlugin info = GetType().GetCustomAttribute<BepInPlugin>();
            Config = new ConfigFile($"BepInEx/config/{info.Id}.cfg");
            Logger = new ManualLogSource(info.Title);
        }
    }
}

namespace BepInEx.Configuration
{
    public class ConfigFile(string path)
    {
        internal readonly Dictionary<string, object> Values = (File.Exists(path) ? File.ReadLines(path) : [])
            .Select(line => line.Split('=', 2)).Where(pair => pair.Length == 2).DistinctBy(pair => pair[0].Trim())
            .ToDictionary(pair => pair[0].Trim(), pair => (object)pair[1].Trim());

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description) =>
            Bind(section, key, defaultValue, new ConfigDescription(description));

        /// <summary>
        /// Section and description are ignored in this stub, so every key shares one store whatever
        /// its section, unlike BepInEx, which keys entries by section and key.
        /// </summary>
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, ConfigDescription configDescription)
        {
            Values.Remove(key, out object text);
            return new ConfigEntry<T>(this, key, configDescription.AcceptableValues)
            {
                Value = text == null ? defaultValue : (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString((string)text)
            };
        }

        internal void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // Settings are written as bare Key = value lines, without the [section] headers and
            // description comments that BepInEx writes.
            File.WriteAllLines(path, Values.Select(setting => $"{setting.Key} = {setting.Value}"));
        }
    }

    public class ConfigEntry<T>(ConfigFile file, string key, AcceptableValueBase acceptableValues)
    {
        // Held to the acceptable values; a new value is saved at once.
        public T Value
        {
            get => (T)file.Values[key];
            set
            {
                object held = acceptableValues == null ? value : acceptableValues.Clamp(value);
                if (held.Equals(file.Values.GetValueOrDefault(key))) return;
                file.Values[key] = held;
                file.Save();
            }
        }
    }

    public class ConfigDescription(string description, AcceptableValueBase acceptableValues = null)
    {
        internal readonly AcceptableValueBase AcceptableValues = acceptableValues;
    }

    public abstract class AcceptableValueBase
    {
        internal abstract object Clamp(object value);
    }

    public class AcceptableValueRange<T>(T minValue, T maxValue) : AcceptableValueBase where T : IComparable
    {
        internal override object Clamp(object value) => minValue.CompareTo(value) > 0 ? minValue : maxValue.CompareTo(value) < 0 ? maxValue : value;
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource(string source)
    {
        public void LogInfo(object data) => Console.WriteLine($"[Info   :{source}] {data}");

        public void LogWarning(object data) => Console.WriteLine($"[Warning:{source}] {data}");
    }
}
