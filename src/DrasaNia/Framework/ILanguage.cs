/*
 * Localized text set: a source ID, a name and its list of tagged texts.
 */
using System.Collections.Generic;

namespace DrasaNia.Framework
{
	public interface ILanguage
	{
		int SourceID { get; set; }
		string Name { get; set; }

		List<TagText> TextList { get; set; }

	}

}
