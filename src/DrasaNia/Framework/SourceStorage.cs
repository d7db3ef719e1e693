/*
 * Where source data is stored: Excel, MySQL or proto files, with Unknown at 0.
 */
namespace DrasaNia.Framework
{
	public enum SourceStorage
	{	
		Unknown,
		Excel,		
		Mysql,
		ProtoFile,		
		
	}

}
