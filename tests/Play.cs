/*
 * Shared helpers that boot the game through scene 0 before any other scene, advance it one frame
 * at a time, and read components, panel directions and the recorded log.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the game as the start does: scene 0 first, then the scene a test needs.</summary>
static class Play
{
	public static void Menu()
	{
		Engine.Reset();
		Scenes.Register();
		Engine.Load(0);
		Program.Run(0.1f);
	}

	public static void Level(int level)
	{
		Menu();
		Application.LoadLevel(level);
		Program.Run(0.1f);
	}

	public static void Step() => Engine.Step(Program.FrameTime);

	public static T Get<T>() where T : Object => Object.FindObjectOfType<T>();

	public static bool Forward(string panel) => GameObject.Find(panel).GetComponent<TweenScale>().forward;

	public static int Count(string recorded) => Engine.Recorded.Count(r => r.StartsWith(recorded));

	/// <summary>
	/// Inverts speed = rpm × 2π × 0.5 × 60 / 1000, so a speed of 56.55 gives about 300 rpm.
	/// </summary>
	public static float Rpm(float speed) => speed / (2 * Mathf.PI * 0.5f * 60 / 1000);

	public static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 1e-3f, $"{actual.x} {actual.y} {actual.z}");
}
