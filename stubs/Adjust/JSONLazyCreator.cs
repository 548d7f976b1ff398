// Stands in for SimpleJSON's placeholder in the Adjust SDK: what a read of a missing key or index
// returns. Writing through it creates the object (or array) and puts it into the parent.
using System.IO;

namespace com.adjust.sdk
{
	public class JSONLazyCreator : JSONNode
	{
		JSONNode m_Node;
		readonly string m_Key;

		public JSONLazyCreator(JSONNode aNode)
		{
			m_Node = aNode;
		}

		public JSONLazyCreator(JSONNode aNode, string aKey)
		{
			m_Node = aNode;
			m_Key = aKey;
		}

		void Set(JSONNode aVal)
		{
			if (m_Key == null)
				m_Node.Add(aVal);
			else
				m_Node.Add(m_Key, aVal);
			m_Node = null;
		}

		public override JSONNode this[int aIndex]
		{
			get { return new JSONLazyCreator(this); }
			set
			{
				var array = Create("JSONArray");
				array.Add(value);
				Set(array);
			}
		}

		public override JSONNode this[string aKey]
		{
			get { return new JSONLazyCreator(this, aKey); }
			set
			{
				var obj = Create("JSONClass");
				obj.Add(aKey, value);
				Set(obj);
			}
		}

		public override void Add(JSONNode aItem)
		{
			var array = Create("JSONArray");
			array.Add(aItem);
			Set(array);
		}

		public override void Add(string aKey, JSONNode aItem)
		{
			var obj = Create("JSONClass");
			obj.Add(aKey, aItem);
			Set(obj);
		}

		public override string ToString()
		{
			return string.Empty;
		}

		public override void Serialize(BinaryWriter aWriter)
		{
		}
	}
}
