/// <summary>
/// Ids of the in-game button groups (ManageUI.activeButtonsGroup); thing types own the groups above
/// none.
/// </summary>
public enum ButtonGroupId
{
	none
}
