 

/*
 * Versioned data source with an ID, a read-only name, a release status and an Initialize step.
 */
namespace DrasaNia.Framework
{
	public interface ISource
	{
		int SourceID { get; set; }


		string SourceName { get; }


		SourceStatus SourceStatus { get; set; }

		int SourceVersion  { get; set; }

		void Initialize(); 
	}
}
