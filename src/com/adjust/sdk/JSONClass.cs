/*
 * Two container nodes of a JSON tree: JSONArray keeps its children in a list, and JSONClass keeps
 * them in a string-keyed dictionary. Both override JSONNode's indexers, Add, Remove, Childs, text
 * output and binary Serialize. Reading a missing slot through the string indexers or the array's
 * integer indexer returns a JSONLazyCreator bound to the container, plus the key for objects.
 * Binary output writes a tag byte and a child count, then each child in turn, with each object key
 * before its value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace com.adjust.sdk
{
    public class JSONArray : JSONNode, IEnumerable
    {
        /// <summary>
        /// The order of insertion is the array's element order.
        /// </summary>
        private List<JSONNode> m_List = new List<JSONNode>();

        public JSONArray()
        {
        }

        /// <summary>
        /// An out-of-range read returns a lazy creator instead of throwing. An out-of-range write
        /// appends, so with two items arr[7] = x puts x at index 2.
        /// </summary>
        public override JSONNode this[int aIndex]
        {
            get
            {
                if (aIndex < 0 || aIndex >= this.m_List.Count)
                    return new JSONLazyCreator(this);
                else
                    return this.m_List[aIndex];
            }
            set
            {
                if (aIndex < 0 || aIndex >= this.m_List.Count)
                    this.m_List.Add(value);
                else
                    this.m_List[aIndex] = value;
            }
        }

        /// <summary>
        /// Arrays ignore string keys: a read yields a lazy creator and a write appends.
        /// </summary>
        public override JSONNode this[string aKey]
        {
            get
            {
                return new JSONLazyCreator(this);
            }
            set
            {
                this.m_List.Add(value);
            }
        }

        public override int Count
        {
            get
            {
                return this.m_List.Count;
            }
        }

        /// <summary>
        /// The key is ignored and the item is appended.
        /// </summary>
        public override void Add(string aKey, JSONNode aItem)
        {
            this.m_List.Add(aItem);
        }

        /// <summary>
        /// An out-of-range index returns null and leaves the list unchanged.
        /// </summary>
        public override JSONNode Remove(int aIndex)
        {
            if (aIndex < 0 || aIndex >= this.m_List.Count)
                return null;
            JSONNode jsonNode = this.m_List[aIndex];
            this.m_List.RemoveAt(aIndex);
            return jsonNode;
        }

        /// <summary>
        /// Removes the first equal occurrence and returns the argument, even when nothing was
        /// removed.
        /// </summary>
        public override JSONNode Remove(JSONNode aNode)
        {
            this.m_List.Remove(aNode);
            return aNode;
        }

        public override IEnumerable<JSONNode> Childs
        {
            get
            {
                foreach (JSONNode aNode in this.m_List)
                    yield return aNode;
            }
        }

        public IEnumerator GetEnumerator()
        {
            foreach (JSONNode aNode in this.m_List)
                yield return aNode;
        }

        /// <summary>
        /// "[ " is two characters long, so the separator is added only once an element has been
        /// written, giving for example [ 1, 2 ].
        /// </summary>
        public override string ToString()
        {
            string str = "[ ";
            foreach (JSONNode jsonNode in this.m_List)
            {
                if (str.Length > 2)
                    str += ", ";
                str += jsonNode.ToString();
            }
            return str + " ]";
        }

        /// <summary>
        /// Each element goes on its own line, indented by the prefix plus three spaces. Children
        /// get the longer prefix, and the closing bracket sits on its own line.
        /// </summary>
        public override string ToString(string aPrefix)
        {
            string str = "[ ";
            foreach (JSONNode jsonNode in this.m_List)
            {
                if (str.Length > 3)
                    str += ", ";
                str = str + "\n" + aPrefix + "   ";
                str += jsonNode.ToString(aPrefix + "   ");
            }
            return str + "\n" + aPrefix + "]";
        }

        /// <summary>
        /// The count is written as a 32-bit integer, and each child writes its own tag and content
        /// recursively.
        /// </summary>
        public override void Serialize(BinaryWriter aWriter)
        {
            aWriter.Write((byte)JSONBinaryTag.Array);
            aWriter.Write(this.m_List.Count);
            for (int index = 0; index < this.m_List.Count; ++index)
                this.m_List[index].Serialize(aWriter);
        }
    }

    public class JSONClass : JSONNode, IEnumerable
    {
        /// <summary>
        /// The integer indexer and Remove(int) rely on this dictionary's enumeration order, which
        /// Dictionary does not document.
        /// </summary>
        private Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();

        public JSONClass()
        {
        }

        /// <summary>
        /// A read of a missing key returns a lazy creator carrying that key. A write overwrites an
        /// existing key or adds a new one.
        /// </summary>
        public override JSONNode this[string aKey]
        {
            get
            {
                if (this.m_Dict.ContainsKey(aKey))
                    return this.m_Dict[aKey];
                else
                    return new JSONLazyCreator(this, aKey);
            }
            set
            {
                if (this.m_Dict.ContainsKey(aKey))
                    this.m_Dict[aKey] = value;
                else
                    this.m_Dict.Add(aKey, value);
            }
        }

        /// <summary>
        /// ElementAt walks the entries, so index access is linear. Unlike the array, an
        /// out-of-range read returns null and an out-of-range write is ignored.
        /// </summary>
        public override JSONNode this[int aIndex]
        {
            get
            {
                if (aIndex < 0 || aIndex >= this.m_Dict.Count)
                    return null;
                else
                    return Enumerable.ElementAt<KeyValuePair<string, JSONNode>>(this.m_Dict, aIndex).Value;
            }
            set
            {
                if (aIndex < 0 || aIndex >= this.m_Dict.Count)
                    return;
                string key = Enumerable.ElementAt<KeyValuePair<string, JSONNode>>(this.m_Dict, aIndex).Key;
                this.m_Dict[key] = value;
            }
        }

        public override int Count
        {
            get
            {
                return this.m_Dict.Count;
            }
        }

        /// <summary>
        /// A null or empty key is replaced by a new GUID string, so such items are stored without
        /// colliding. An existing key is overwritten.
        /// </summary>
        public override void Add(string aKey, JSONNode aItem)
        {
            if (!string.IsNullOrEmpty(aKey))
            {
                if (this.m_Dict.ContainsKey(aKey))
                    this.m_Dict[aKey] = aItem;
                else
                    this.m_Dict.Add(aKey, aItem);
            }
            else
                this.m_Dict.Add(Guid.NewGuid().ToString(), aItem);
        }

        /// <summary>
        /// A missing key returns null without changing anything.
        /// </summary>
        public override JSONNode Remove(string aKey)
        {
            if (!this.m_Dict.ContainsKey(aKey))
                return null;
            JSONNode jsonNode = this.m_Dict[aKey];
            this.m_Dict.Remove(aKey);
            return jsonNode;
        }

        public override JSONNode Remove(int aIndex)
        {
            if (aIndex < 0 || aIndex >= this.m_Dict.Count)
                return null;
            KeyValuePair<string, JSONNode> keyValuePair = Enumerable.ElementAt<KeyValuePair<string, JSONNode>>(this.m_Dict, aIndex);
            this.m_Dict.Remove(keyValuePair.Key);
            return keyValuePair.Value;
        }

        /// <summary>
        /// Compares values with ==. First throws when nothing matches, and the catch turns that
        /// into a null result.
        /// </summary>
        public override JSONNode Remove(JSONNode aNode)
        {
            try
            {
                KeyValuePair<string, JSONNode> keyValuePair = Enumerable.First<KeyValuePair<string, JSONNode>>(Enumerable.Where<KeyValuePair<string, JSONNode>>(this.m_Dict, (Func<KeyValuePair<string, JSONNode>, bool>) (k =>
                {
                    return k.Value == aNode;
                })));
                this.m_Dict.Remove(keyValuePair.Key);
                return aNode;
            }
            catch
            {
                return null;
            }
        }

        public override IEnumerable<JSONNode> Childs
        {
            get
            {
                foreach (KeyValuePair<string, JSONNode> aNode in this.m_Dict)
                    yield return aNode.Value;
            }
        }

        /// <summary>
        /// Yields key-value pairs, whereas Childs yields only the values.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            foreach (KeyValuePair<string, JSONNode> N in this.m_Dict)
                yield return N;
        }

        /// <summary>
        /// Compact form with escaped keys. Because "{" is one character, the comma check passes
        /// only after the first entry.
        /// </summary>
        public override string ToString()
        {
            string str = "{";
            foreach (KeyValuePair<string, JSONNode> keyValuePair in this.m_Dict)
            {
                if (str.Length > 2)
                    str += ", ";
                str = str + "\"" + JSONNode.Escape(keyValuePair.Key) + "\":" + keyValuePair.Value.ToString();
            }
            return str + "}";
        }

        public override string ToString(string aPrefix)
        {
            string str = "{ ";
            foreach (KeyValuePair<string, JSONNode> keyValuePair in this.m_Dict)
            {
                if (str.Length > 3)
                    str += ", ";
                str = str + "\n" + aPrefix + "   ";
                str = str + "\"" + JSONNode.Escape(keyValuePair.Key) + "\" : " + keyValuePair.Value.ToString(aPrefix + "   ");
            }
            return str + "\n" + aPrefix + "}";
        }

        /// <summary>
        /// Each key is written with BinaryWriter's length-prefixed string format, followed by its
        /// value's serialization.
        /// </summary>
        public override void Serialize(BinaryWriter aWriter)
        {
            aWriter.Write((byte)JSONBinaryTag.Class);
            aWriter.Write(this.m_Dict.Count);
            foreach (string key in this.m_Dict.Keys)
            {
                aWriter.Write(key);
                this.m_Dict[key].Serialize(aWriter);
            }
        }
    }
}
