/*
 * Keeps game settings as string keys with object values in one shared instance, created on first
 * use and stored as XML through XmlSerializer. Load replaces the whole set from a file, and Save
 * writes it back, overwriting that file.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace TalmeLix
{
    public class DataCollector
    {
        private static DataCollector Self;

        private SerializableDictionary<string, object> Values;

        private DataCollector()
        {
            Values = new SerializableDictionary<string, object>();
        }

        public static DataCollector Get()
        {
            if (Self == null)
            {
                Self = new DataCollector();
            }
            return Self;
        }

        public void SetValue(string key, object value)
        {
            // Adds the key, or overwrites its value if the key already exists.
            Values[key] = value;
        }

        public bool GetBool(string key)
        {
            object value;
            if (Values.TryGetValue(key, out value))
            {
                // A missing key reads as false. A value that is present goes through
                // Convert.ToBoolean.
                return Convert.ToBoolean(value);
            }
            return false;
        }

        public float GetFloat(string key)
        {
            object value;
            if (Values.TryGetValue(key, out value))
            {
                // A missing key reads as 0.
                return Convert.ToSingle(value);
            }
            return 0;
        }

        public void Load(string filename)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(SerializableDictionary<string, object>));
            using (StreamReader reader = new StreamReader(filename))
            {
                // Replaces the values rather than merging, so anything set before loading is
                // dropped.
                Values = (SerializableDictionary<string, object>)serializer.Deserialize(reader);
            }
        }

        public void Save(string filename)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(SerializableDictionary<string, object>));
            using (StreamWriter writer = new StreamWriter(filename))
            {
                serializer.Serialize(writer, Values);
            }
        }
    }
}
