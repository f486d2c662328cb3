// Stand-in for I2 Localization's LocalizationManager: the game's language data is missing, so a term stands for itself.
namespace I2.Loc
{
	public static class LocalizationManager
	{
		public static string GetTermTranslation(string Term) { return Term; }
	}
}
