/// <summary>
/// Two gender values with default numbering: MALE is 0 and FEMALE is 1.
/// </summary>
internal enum Gender
{
	MALE,
	FEMALE
}
