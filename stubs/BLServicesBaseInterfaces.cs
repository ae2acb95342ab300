// Stand-in for the outside assembly BLServicesBaseInterfaces: the server configuration and request context of a service call.
namespace BLServicesBaseInterfaces
{
	public class BLRequestContext
	{
	}

	public class BLServerConfiguration
	{
		public string AccessToken { get; set; }
		public string ContextPassword { get; set; }
		public string ContextUser { get; set; }
		public string LanguageISO { get; set; }
		public string ServerURL { get; set; }
		public string ServiceContext { get; set; }
	}

	public interface IBLServerNotification
	{
	}
}
