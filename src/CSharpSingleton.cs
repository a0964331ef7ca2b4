/// <summary>
/// One shared instance of a plain C# class, made when it is first asked for.
/// </summary>
public class CSharpSingleton<T> where T : class, new()
{
	static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new T();
			}
			return instance;
		}
	}
}//
