/// <summary>
/// Special modes, with SM_Bad at zero and SM_All last.
/// </summary>
internal enum SpecialMode
{
	SM_Bad,
	SM_Flying,
	SM_Speed,
	SM_Jumping,
	SM_Invis,
	SM_All
}
