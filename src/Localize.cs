/// <summary>
/// Words of the game's texts. There is no table of languages: a key gives its default text,
/// with the table's escaped commas put back.
/// </summary>
public static class Localize
{
	public static string GetWord(string key, string text)
	{
		return text.Replace("<comma>", ",");
	}//
}//
