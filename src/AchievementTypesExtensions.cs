/*
 * Converts an achievement enum name into a lowercase code with underscores between words and
 * before digit runs.
 */
using System;
using System.Text;

public static class AchievementTypesExtensions
{
    public static string GetCode(this AchievementTypes achievement)
    {
	char[] arr = achievement.ToString().ToCharArray();

	var sb = new StringBuilder((Char.ToLower(arr[0])).ToString());

	for (int i = 1; i <= arr.Length - 1; i++)
	{
	    char ch = arr[i];
	    // An underscore goes before each capital and only before the first digit of a run, so
	    // FirstWin10 becomes first_win_10.
	    if (Char.IsUpper(ch) || (Char.IsDigit(ch) && !Char.IsDigit(arr[i - 1])))
	    {
		sb.Append('_');
	    }
	    sb.Append(Char.ToLower(ch));

	}

	return sb.ToString();
    }
}
