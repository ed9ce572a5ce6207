/*
 * Writes a Dictionary to XML and reads it back through XmlSerializer, which cannot handle
 * dictionaries itself. Each Serialize overload copies the entries into a list of key/value structs
 * and serializes that list. Each Deserialize overload reads such a list and rebuilds a dictionary
 * from it. All six overloads share one XmlSerializer, so only the list type appears in the XML.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using System.IO;

namespace WELNEVEL.SystemEx
{
    /// <summary>
    /// Serializer for Dictionary
    /// Source http://stackoverflow.com/questions/7982187/serializing-dictionaryk-v-where-k-is-float-throws-an-exception
    /// </summary>
    public class DictionarySerializer<K, V> where K : new() where V : new()
    {
        /// <summary>
        /// Built once per DictionarySerializer instance and used by every overload in both
        /// directions.
        /// </summary>
        XmlSerializer Serializer = new XmlSerializer(typeof(List<SerializableKeyValuePair<K, V>>));

        /// <summary>
        /// Key and Value are public fields, so XmlSerializer writes them as elements; the
        /// constructor only copies a KeyValuePair.
        /// </summary>
        public struct SerializableKeyValuePair<TKey, TValue>
        {
            public TKey Key;
            public TValue Value;
            public SerializableKeyValuePair(KeyValuePair<TKey, TValue> kvp)
            {
                Key = kvp.Key;
                Value = kvp.Value;
            }
        }

        public void Serialize(Dictionary<K, V> dictionary, XmlWriter serializationStream)
        {
            Serializer.Serialize(serializationStream, BuildItemList(dictionary));
        }

        public void Serialize(Dictionary<K, V> dictionary, TextWriter serializationStream)
        {
            Serializer.Serialize(serializationStream, BuildItemList(dictionary));
        }

        public void Serialize(Dictionary<K, V> dictionary, Stream serializationStream)
        {
            Serializer.Serialize(serializationStream, BuildItemList(dictionary));
        }

        private List<SerializableKeyValuePair<K, V>> BuildItemList(Dictionary<K, V> dictionary)
        {
            List<SerializableKeyValuePair<K, V>> pairs = new List<SerializableKeyValuePair<K, V>>();
            // The list order follows the dictionary's enumeration order, and that sets the order
            // of the items in the XML.
            foreach (KeyValuePair<K, V> pair in dictionary)
            {
                pairs.Add(new SerializableKeyValuePair<K, V>(pair));
            }
            return pairs;
        }

        public Dictionary<K, V> Deserialize(XmlReader serializationStream)
        {
            List<SerializableKeyValuePair<K, V>> dictionaryItems = Serializer.Deserialize(serializationStream) as List<SerializableKeyValuePair<K, V>>;
            return BuildDictionary(dictionaryItems);
        }

        public Dictionary<K, V> Deserialize(TextReader serializationStream)
        {
            List<SerializableKeyValuePair<K, V>> dictionaryItems = Serializer.Deserialize(serializationStream) as List<SerializableKeyValuePair<K, V>>;
            return BuildDictionary(dictionaryItems);
        }

        public Dictionary<K, V> Deserialize(Stream serializationStream)
        {
            List<SerializableKeyValuePair<K, V>> dictionaryItems = Serializer.Deserialize(serializationStream) as List<SerializableKeyValuePair<K, V>>;
            return BuildDictionary(dictionaryItems);
        }

        private Dictionary<K, V> BuildDictionary(List<SerializableKeyValuePair<K, V>> dictionaryItems)
        {
            // Capacity is preset from the item count, so the dictionary does not grow while it is
            // filled.
            Dictionary<K, V> result = new Dictionary<K, V>(dictionaryItems.Count);
            foreach (SerializableKeyValuePair<K, V> serializableKeyValuePair in dictionaryItems)
            {
                // Add throws ArgumentException on a repeated or null key, so XML that lists one
                // key twice fails rather than keeping either value.
                result.Add(serializableKeyValuePair.Key, serializableKeyValuePair.Value);
            }

            return result;
        }

    }
}
