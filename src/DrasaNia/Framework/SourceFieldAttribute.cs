/*
 * Editor metadata on a source property: its column title, display order, a note, how the cell is
 * serialized and the entity type of the cell. It changes nothing at run time.
 */
using System;

namespace DrasaNia.Framework
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
	public class SourceFieldAttribute : Attribute
	{
		public string Title { get; set; }

		public int Order { get; set; }

		public string Note { get; set; }

		public SerializeType SerializeType { get; set; }

		public Type Type { get; set; }
	}
}
