/// <summary>
/// Plain holder of three strings: word_id, number and quation.
/// </summary>
public class QuationClass
{
	public string word_id;
	public string number;
	public string quation;
}//
