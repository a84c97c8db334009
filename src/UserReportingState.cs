/// <summary>
/// Reporting states valued 0 to 3, with Idle first at 0.
/// </summary>
public enum UserReportingState
{
	Idle,
	CreatingUserReport,
	ShowingForm,
	SubmittingForm
}
