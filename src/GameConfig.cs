using System;

public static class GameConfig
{
	// the game server's address: the setting GEEKWORDS_SERVER, else this machine
	public static string server_url = Environment.GetEnvironmentVariable("GEEKWORDS_SERVER") ?? "http://127.0.0.1:5080/";

	public static string facebook_post_link = "https://geekwords.example/";
	public static string facebook_post_image_path = "https://geekwords.example/images/";
	public static string facebook_post_image = facebook_post_image_path + "geekwords.png";
}//
