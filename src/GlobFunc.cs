/*
 * Two shortcuts that return a translation from I2 Localization's LocalizationManager.
 */
using UnityEngine;

public static class GlobFunc
{
	public static string LocString(this string input) => I2.Loc.LocalizationManager.GetTranslation(input);

	public static string Loc(string input) => I2.Loc.LocalizationManager.GetTranslation(input);
}
