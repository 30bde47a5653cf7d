using System;
using UnityEngine;

/// <summary>
/// The player's part: loads "InitScene" with the game's start and runs frames until the game calls
/// Application.Quit() or the time limit passes. Options: --prefs FILE (PlayerPrefs file, default
/// PlayerPrefs.txt), --seconds N (time limit, default 10), --online (the device reaches the internet).
/// </summary>
public static class Program {
	public static int Main(string[] args) {
		string prefs = "PlayerPrefs.txt";
		float seconds = 10f;
		bool online = false;
		for (int i = 0; i < args.Length; i++) {
			if (args[i] == "--prefs") prefs = args[++i];
			else if (args[i] == "--seconds") seconds = float.Parse(args[++i], System.Globalization.CultureInfo.InvariantCulture);
			else if (args[i] == "--online") online = true;
		}
		Player.Reset(prefs);
		Player.InternetReachability = online ? iPhoneNetworkReachability.ReachableViaWiFiNetwork : iPhoneNetworkReachability.NotReachable;
		Player.RegisterScene(GameStart.INIT_SCENE, () => GameStart.BuildInitScene());
		Player.LoadFirstScene(GameStart.INIT_SCENE);
		Player.Run(seconds);
		Console.WriteLine(Player.HasQuit ? "Player quit after frame " + Time.frameCount + "." : "Time limit reached.");
		return 0;
	}
}
