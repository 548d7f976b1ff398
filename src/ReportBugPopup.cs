/// <summary>
/// How to contact support; its prefab holds the technical help button that sends the report.
/// </summary>
public class ReportBugPopup : ConfirmPopup
{
	public static void ShowPopup()
	{
		Show(typeof(ReportBugPopup), null, null, null, null, null);
	}
}
