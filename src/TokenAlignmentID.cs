/// <summary>
/// Token alignments: neutral is 0, friendly is 1, hostile is 2.
/// </summary>
public enum TokenAlignmentID
{
	neutral,
	friendly,
	hostile
}
