/*
 * Saves the offline event list to one file under Application.persistentDataPath with
 * BinaryFormatter, and reads it back. Reads go through an allow-list binder limited to the list,
 * event, dictionary, key/value pair and string comparer types that make up Events. Any other type
 * named in the file aborts the read. A missing file or a SerializationException gives an empty
 * list; only SerializationException is caught.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

using UnityEngine;

namespace BRAROTIA.GameEvent
{
    public class GameEventStorage
    {
        /// <summary>
        /// Changing this name leaves events saved under the old name unread.
        /// </summary>
        public static readonly string EventStorageFilePath = Application.persistentDataPath + "/event-storage-path-3.dat";

        /// <summary>
        /// A serialized Dictionary also stores its comparer and its entries as a KeyValuePair
        /// array, so those types are listed beside the dictionaries.
        /// </summary>
        private static readonly AllowListSerializationBinder StorageBinder = new AllowListSerializationBinder(
            typeof(List<Event>),
            typeof(Event),
            typeof(Event[]),
            typeof(Dictionary<string, string>),
            typeof(Dictionary<string, bool>),
            typeof(Dictionary<string, long>),
            typeof(KeyValuePair<string, string>),
            typeof(KeyValuePair<string, bool>),
            typeof(KeyValuePair<string, long>),
            typeof(KeyValuePair<string, string>[]),
            typeof(KeyValuePair<string, bool>[]),
            typeof(KeyValuePair<string, long>[]),
            EqualityComparer<string>.Default.GetType(),
            // the type .NET writes for the default string comparer
            System.Type.GetType("System.Collections.Generic.GenericEqualityComparer`1[System.String]"));

        public List<Event> GetSavedEvents()
        {
            if (!File.Exists(EventStorageFilePath))
            {
                return new List<Event>();
            }

            using (FileStream file = File.OpenRead(EventStorageFilePath))
            {
                BinaryFormatter bf = new BinaryFormatter { Binder = StorageBinder };
                try
                {
                    return (List<Event>) bf.Deserialize(file);
                }
                catch (SerializationException)
                {
                    return new List<Event>();
                }
            }
        }
        
        public void SaveEvents(List<Event> events)
        {
            // File.Create truncates, so each save replaces the whole file with the given list.
            using (FileStream file = File.Create(EventStorageFilePath))
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Serialize(file, events);
            }
        }
    }
}
