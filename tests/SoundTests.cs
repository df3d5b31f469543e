/*
 * Each test drives the game with timed script commands (scene, wait, click, hold, press), then
 * checks which audio sources on SoundManager are playing, at what volume, and what EngineHost.Log
 * recorded.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SoundTests : GameTest
{
	/// <summary>
	/// Shared opening sequence for the tests that start in zousyositu.
	/// </summary>
	static readonly string[] Room = { "scene zousyositu", "wait 1", "click EventText", "wait 1", "click EventText", "wait 0.3" };

	static AudioSource Playing (string clip)
	{
		// Yields null when no source is playing that clip, which lets Assert.Null confirm a stop;
		// with several matches, the first wins.
		return Find ("SoundManager").GetComponents<AudioSource> ().FirstOrDefault (s => s.isPlaying && s.clip.name == clip);
	}

	[Fact]
	public void BgmFadesInIsSetInVolumeAndFadedOutUntilItStops ()
	{
		Run ("scene zousyositu", "wait 1");
		Assert.InRange (Playing ("room").volume, 0.1f, 0.4f);
		Run ("click EventText", "wait 1", "click EventText", "wait 0.3", "hold D 0.9", "wait 0.3", "press S", "wait 0.3", "press S", "wait 0.3",
			"press Space", "wait 1");
		Assert.Equal (0.5f, Playing ("room").volume);
		Assert.True (Playing ("ghost").loop);
		Assert.Equal (0.5f, Playing ("ghost").volume);
		// Three seconds into the ghost fade-out, volume sits strictly between full and silent; 1.5
		// seconds later the clip is gone and logged.
		Run ("wait 3");
		Assert.InRange (Playing ("ghost").volume, 0.01f, 0.49f);
		Run ("wait 1.5");
		Assert.Null (Playing ("ghost"));
		Assert.Contains ("Stop ghost", EngineHost.Log);
		Assert.NotNull (Playing ("room"));
		// The room's entering script, run while its BGM plays, leaves that BGM as it is.
		Find ("CutScene").GetComponent<CutScene> ().SetStart ("zousyositu/Enter");
		Run ("wait 0.1");
		// Single proves re-entering did not start a second room source.
		Assert.Single (Find ("SoundManager").GetComponents<AudioSource> (), s => s.isPlaying && s.clip.name == "room");
		Assert.Equal (0.5f, Playing ("room").volume);
	}

	[Fact]
	public void SeAndSetStopSoundStopOnlyThatObjectsClip ()
	{
		Run (Room);
		Run ("hold W 3", "wait 0.3", "hold A 0.9", "wait 0.3", "press W", "press Space", "wait 0.5");
		Assert.Contains ("SE bell", EngineHost.Log);
		Assert.False (Find ("Clock").GetComponent<AudioSource> ().isPlaying);
		Assert.NotNull (Playing ("room"));
	}

	[Fact]
	public void BackToTitleStopsAllBgm ()
	{
		Run (Room);
		Run ("click MenuOpen", "wait 0.5", "click ExitGame", "click YesButton");
		Assert.Null (Playing ("room"));
		Assert.Contains ("Stop all BGM", EngineHost.Log);
	}

	[Fact]
	public void StopSoundStopsTheBgmAtOnce ()
	{
		Run ("scene nakaniwa", "wait 1.5", "click EventText", "wait 0.3");
		Assert.NotNull (Playing ("wind"));
		Run ("press Space");
		// No wait follows the press, so the stop must be immediate, not a fade.
		Assert.Null (Playing ("wind"));
	}
}
