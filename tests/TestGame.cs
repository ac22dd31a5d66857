using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Builds the example's scene on a fresh save, and starts matches behind the package check as the
/// tests are allowed to: by calling GameSniper's own methods by name.</summary>
static class TestGame
{
	public static GameHost Fresh(bool tutorialDone = true)
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId + ".prefs"));
		PreviewLabs.PlayerPrefs.DeleteAll();
		if (tutorialDone)
		{
			PreviewLabs.PlayerPrefs.SetBool("BLEAD", false);
			PreviewLabs.PlayerPrefs.SetBool("BLEAD2", false);
		}
		return GameHost.Start();
	}

	/// <summary>Opens the HUD and starts a match of the given mode on the given map, as startGame would after the check.</summary>
	public static GameSniper Match(GameHost host, GameMode mode, int map = 1)
	{
		GameData.curMode = mode;
		GameData.curMap = map;
		Messenger<bool>.Broadcast("ShowPlay", true);
		GameSniper sniper = host.Get<GameSniper>();
		sniper.SendMessage("CreateMap");
		sniper.SendMessage("startGame");
		host.Frames(3);
		return sniper;
	}
}
