// Stand-in for the outside assembly AppLogicBaseInterfaces: the screen services every platform screen offers.
namespace AppLogicBaseInterfaces
{
	public interface IMScreenServices
	{
		string Id { get; }
		ScreenState ScreenState { get; set; }
		int IdleTimeoutInSeconds { get; set; }
		int ScreenTimeoutInSeconds { get; set; }
	}

	public enum ScreenState { Approved, Pending, Processed, Rejected }
}
