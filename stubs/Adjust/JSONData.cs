// Stands in for SimpleJSON's leaf node in the Adjust SDK: a string, or a number / true / false /
// null literal kept as its JSON text.
using System.IO;

namespace com.adjust.sdk
{
	public class JSONData : JSONNode
	{
		string m_Data;
		readonly bool m_Literal;

		public JSONData(string aData) : this(aData, false)
		{
		}

		internal JSONData(string aData, bool literal)
		{
			m_Data = aData;
			m_Literal = literal;
		}

		public override string Value
		{
			get { return m_Data; }
			set { m_Data = value; }
		}

		public override string ToString()
		{
			return m_Literal ? m_Data : "\"" + Escape(m_Data ?? string.Empty) + "\"";
		}

		public override void Serialize(BinaryWriter aWriter)
		{
			aWriter.Write((byte)JSONBinaryTag.Value);
			aWriter.Write(m_Data ?? string.Empty);
		}
	}
}
