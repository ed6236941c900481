// The game's start, doing Unity's part: it registers the scenes that Scenes.cs builds, loads scene 0
// and steps frames of 1/50 s. Each argument in turn: a number N steps N seconds; Escape presses that
// key for one step; rpm=N sets every WheelCollider's rpm as the physics would report it; any other
// word presses the button of that name, then steps once. After each it prints what the screen shows
// and what the stand-ins recorded since the last line.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
	public const float FrameTime = 1f / 50;

	public static void Main(string[] args)
	{
		Scenes.Register();
		Engine.Load(0);
		int recorded = 0;
		foreach (var arg in args.Length == 0 ? new[] { "3" } : args)
		{
			if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) Run(seconds);
			else if (arg.StartsWith("rpm=")) SetRpm(float.Parse(arg.Substring(4), CultureInfo.InvariantCulture));
			else Press(arg);
			Console.WriteLine($"scene {Application.loadedLevel}: {Shown()}" + string.Concat(Engine.Recorded.Skip(recorded).Select(r => "; " + r)));
			recorded = Engine.Recorded.Count;
		}
	}

	public static void Run(float seconds)
	{
		for (int n = (int)Math.Round(seconds / FrameTime); n > 0; n--) Engine.Step(FrameTime);
	}

	/// <summary>Every WheelCollider's rpm, as the physics would report it.</summary>
	public static void SetRpm(float rpm)
	{
		foreach (var wheel in UnityEngine.Object.FindObjectsOfType<WheelCollider>()) wheel.rpm = rpm;
	}

	/// <summary>Escape, or a button: the message of that name sent as the scene's button would send it.</summary>
	public static void Press(string button)
	{
		if (button == "Escape") Engine.Press(KeyCode.Escape);
		else if (!Engine.Send(button)) Console.WriteLine("no button " + button + " here");
		Engine.Step(FrameTime);
	}

	/// <summary>Each active, enabled widget or panel with alpha above 0, then each panel played forward.</summary>
	public static string Shown()
	{
		var shown = Engine.Objects.Select(g => g.GetComponent<UIRect>()).Where(r => r && r.enabled && Alpha(r) > 0)
			.Select(r => r is UILabel l ? $"label \"{l.text}\"" : r is UISprite s ? "sprite " + s.spriteName : "panel " + r.gameObject.name);
		var open = Engine.Objects.Select(g => g.GetComponent<TweenScale>()).Where(t => t && t.forward).Select(t => t.gameObject.name);
		return $"shows {string.Join(", ", shown)}; played forward: {string.Join(", ", open)}";
	}

	/// <summary>A widget's alpha times that of the panels above it, as it shows on screen.</summary>
	static float Alpha(UIRect rect)
	{
		float alpha = rect.alpha;
		for (var t = rect.transform.parent; t != null; t = t.parent)
			if (t.GetComponent<UIPanel>() is UIPanel panel) alpha *= panel.alpha;
		return alpha;
	}
}
