// Stand-in for IIS's IISOle COM type library, which is not on these machines: the MimeMap entry alone.
namespace IISOle
{
	public interface IISMimeType
	{
		string Extension { get; set; }
		string MimeType { get; set; }
	}

	public class MimeMapClass : IISMimeType
	{
		public string Extension { get; set; }
		public string MimeType { get; set; }
	}
}
