using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerService : CSharpSingleton<PlayerService>
{
	public Player Player;
	public event Action OnPlayerInitialized;
	public event Action OnPlayerDataChanged;

	/// <summary>
	/// Signs in the player whose id this device keeps; the server makes a new player for a new device.
	/// </summary>
	public IEnumerator SignIn()
	{
		BaseAPI api = new BaseAPI();
		yield return api.Send("player/signin", new Dictionary<string, string> { { "player_id", PlayerPrefs.GetString("player_id") } });
		if (!api.Success)
		{
			ConsoleLog.LogError("Sign in failed: " + api.Error);
			Player = null;
			yield break;
		}
		Player = api.Read<Player>();
		PlayerPrefs.SetString("player_id", Player.player.player_id);
		if (OnPlayerInitialized != null)
		{
			OnPlayerInitialized();
		}
	}//

	/// <summary>
	/// Takes the player's data from a server call that changed it.
	/// </summary>
	public void UpdatePlayer(Player player)
	{
		Player = player;
		if (OnPlayerDataChanged != null)
		{
			OnPlayerDataChanged();
		}
	}//

	/// <summary>
	/// Sends a request about the player; its answer holds the changed player.
	/// </summary>
	public IEnumerator Send(BaseAPI api, string path, string key, string value)
	{
		yield return api.Send(path, new Dictionary<string, string> { { "player_id", Player.player.player_id }, { key, value } });
		if (api.Success)
		{
			UpdatePlayer(api.Read<APIPurchaseSeason.ResponseData>().player);
		}
	}//
}//
