/*
 * One tagged text: a tag such as "D" or "Exception_Unknown" and its text. Sources keep their
 * descriptions in TextList; the language pack keeps the global texts the same way. As a source
 * entity it is written "Tag$Text".
 */
using ProtoBuf;

namespace DrasaNia.Framework
{
	[ProtoContract]
	public class TagText : ISourceEntity
	{
		[ProtoMember(1)]
		public string Tag { get; set; }

		[ProtoMember(2)]
		public string Text { get; set; }

		public string Serialize()
		{
			return Tag + "$" + Text;
		}

		public void Deserialize(string data)
		{
			int i = data.IndexOf('$');
			Tag = i < 0 ? data : data.Substring(0, i);
			Text = i < 0 ? string.Empty : data.Substring(i + 1);
		}
	}
}
