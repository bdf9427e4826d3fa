// Stand-in for the BepInEx 6 IL2CPP loader: the plugin attribute and base class, the config file
// and the log sources, with only the members that the mod calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using BepInEx.Configuration;

namespace BepInEx
{
    /// <summary>
    /// Marks a class as a plugin that the loader creates.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        /// <summary>
        /// Creates the attribute; the loader's stand-in uses only the GUID.
        /// </summary>
        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
        }

        /// <summary>
        /// The plugin's unique identifier, which also names its config file.
        /// </summary>
        public string GUID { get; }
    }
}

namespace BepInEx.Unity.IL2CPP
{
    /// <summary>
    /// Base of a plugin: the loader creates it and calls <see cref="Load"/>.
    /// </summary>
    public abstract class BasePlugin
    {
        /// <summary>
        /// Opens the plugin's config file, BepInEx/config/GUID.cfg under the working folder.
        /// </summary>
        protected BasePlugin()
        {
            var guid = GetType().GetCustomAttribute<BepInPlugin>()!.GUID;
            Config = new ConfigFile(Path.Combine("BepInEx", "config", guid + ".cfg"));
        }

        /// <summary>
        /// The plugin's settings.
        /// </summary>
        public ConfigFile Config { get; }

        /// <summary>
        /// Starts the plugin.
        /// </summary>
        public abstract void Load();
    }
}

namespace BepInEx.Configuration
{
    /// <summary>
    /// A settings file of sections holding "key = value" lines, with "#" comments.
    /// </summary>
    public class ConfigFile
    {
        private readonly string _path;

        /// <summary>
        /// Uses the file at <paramref name="path"/>, which is made when first written.
        /// </summary>
        public ConfigFile(string path)
        {
            _path = path;
        }

        /// <summary>
        /// Returns the setting's value in the file; where the key is missing, writes it there with
        /// its description and default, and returns the default.
        /// </summary>
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            var lines = File.Exists(_path) ? new List<string>(File.ReadAllLines(_path)) : new List<string>();
            string current = null;
            foreach (var line in lines)
            {
                var text = line.Trim();
                if (text.StartsWith("[") && text.EndsWith("]"))
                {
                    current = text.Substring(1, text.Length - 2);
                }
                else if (current == section && !text.StartsWith("#") && text.Contains('='))
                {
                    var parts = text.Split('=', 2);
                    if (parts[0].Trim() == key)
                    {
                        var value = (T)Convert.ChangeType(parts[1].Trim(), typeof(T), CultureInfo.InvariantCulture);
                        return new ConfigEntry<T>(value);
                    }
                }
            }

            if (current != section)
            {
                lines.Add($"[{section}]");
            }
            lines.Add("");
            foreach (var descriptionLine in description.Split('\n'))
            {
                lines.Add("## " + descriptionLine);
            }
            lines.Add($"# Default value: {defaultValue}");
            lines.Add(string.Format(CultureInfo.InvariantCulture, "{0} = {1}", key, defaultValue));
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_path))!);
            File.WriteAllLines(_path, lines);
            return new ConfigEntry<T>(defaultValue);
        }
    }

    /// <summary>
    /// A bound setting.
    /// </summary>
    public class ConfigEntry<T>
    {
        /// <summary>
        /// Creates the entry with its bound value.
        /// </summary>
        public ConfigEntry(T value)
        {
            Value = value;
        }

        /// <summary>
        /// The setting's value.
        /// </summary>
        public T Value { get; set; }
    }
}

namespace BepInEx.Logging
{
    /// <summary>
    /// Makes log sources.
    /// </summary>
    public static class Logger
    {
        /// <summary>
        /// Makes a log source with the given name.
        /// </summary>
        public static ManualLogSource CreateLogSource(string sourceName)
        {
            return new ManualLogSource(sourceName);
        }
    }

    /// <summary>
    /// A named log source that prints each message as one line "[Level:Source] message".
    /// </summary>
    public class ManualLogSource
    {
        private readonly string _sourceName;

        /// <summary>
        /// Creates the source.
        /// </summary>
        public ManualLogSource(string sourceName)
        {
            _sourceName = sourceName;
        }

        /// <summary>
        /// Logs at the Info level.
        /// </summary>
        public void LogInfo(object data) => Write("Info", data);

        /// <summary>
        /// Logs at the Message level.
        /// </summary>
        public void LogMessage(object data) => Write("Message", data);

        /// <summary>
        /// Logs at the Warning level.
        /// </summary>
        public void LogWarning(object data) => Write("Warning", data);

        /// <summary>
        /// Logs at the Error level.
        /// </summary>
        public void LogError(object data) => Write("Error", data);

        private void Write(string level, object data)
        {
            Console.WriteLine($"[{level}:{_sourceName}] {data}");
        }
    }
}
