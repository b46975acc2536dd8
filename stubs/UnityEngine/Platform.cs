// Stands in for the Unity engine: the platform, saved prefs, resources, logging and inspector attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform { Android = 11 }

    public enum SystemLanguage { English, French, German, Italian, Portuguese, Russian, Slovak, Spanish, Unknown }

    public static class Application
    {
        public static RuntimePlatform platform => RuntimePlatform.Android;

        /// <summary>The machine's culture (LANG) by its English name; Unknown where no SystemLanguage has it.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                string language = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
                return Enum.TryParse(new CultureInfo(language).EnglishName, out SystemLanguage result) ? result : SystemLanguage.Unknown;
            }
        }
    }

    /// <summary>There is no Java VM here: making one throws.</summary>
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className) => throw new InvalidOperationException("no Java VM for " + className);
        public T Call<T>(string methodName, params object[] args) => throw new InvalidOperationException();
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
        public T CallStatic<T>(string methodName, params object[] args) => throw new InvalidOperationException();
        public T GetStatic<T>(string fieldName) => throw new InvalidOperationException();
    }

    /// <summary>Kept in Engine.PrefsFile as key=value lines, read at first use.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, int> values;
        static string loadedFrom;

        static Dictionary<string, int> Values()
        {
            if (values == null || loadedFrom != Engine.PrefsFile)
            {
                loadedFrom = Engine.PrefsFile;
                values = File.Exists(loadedFrom)
                    ? File.ReadAllLines(loadedFrom).Select(l => l.Split('=')).Where(p => p.Length == 2).ToDictionary(p => p[0], p => int.Parse(p[1]))
                    : new Dictionary<string, int>();
            }
            return values;
        }

        public static int GetInt(string key) => Values().TryGetValue(key, out int v) ? v : 0;
        public static void SetInt(string key, int value) => Values()[key] = value;
        public static void DeleteAll() => Values().Clear();
        public static void Save() => File.WriteAllLines(Engine.PrefsFile, Values().Select(p => p.Key + "=" + p.Value));
    }

    public class TextAsset : Object
    {
        public byte[] bytes;
    }

    public static class Resources
    {
        /// <summary>The file under Resources/ in the build output whose path without extension is path.</summary>
        public static Object Load(string path)
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
            string file = Directory.EnumerateFiles(folder, "*", SearchOption.AllDirectories)
                .FirstOrDefault(f => Path.ChangeExtension(Path.GetRelativePath(folder, f), null).Replace('\\', '/') == path);
            return file == null ? null : new TextAsset { name = Path.GetFileNameWithoutExtension(file), bytes = File.ReadAllBytes(file) };
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute { }
}
