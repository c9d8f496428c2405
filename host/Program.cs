// The start: does the engine's part for the game's scripts. It registers the scenes, loads the garage
// and runs frames, taking typed input lines (see Help) from standard input.
using System;
using System.Linq;
using UnityEngine;

public static class Program
{
	const string Help = @"commands:
  click TEXT|STYLE   tap the GUI button or toggle with that text or style name
  tap X Y            tap a screen point (pixels, origin bottom left)
  touch X Y          hold a touch there (moves it if one is held); untouch lets go
  press KEY          key down for one frame (A, D, W, S, K, Escape, arrows)
  hold KEY / release KEY
  tilt X             device acceleration x (-1 .. 1)
  frames N           run N frames
  drive KMH N        drive the player car at KMH for N frames (drive 0 N stands still)
  pass               a near miss: the player car passes the nearest traffic vehicle
  hit TAG            the player car hits the nearest vehicle, police or rival
  room join NAME     the other player NAME joins the room (room invite NAME: NAME's invitation arrives)
  room echo          the messages sent since the last echo arrive as the other player's
  room lost          the connection to the room is lost
  send OBJECT METHOD ARG   the Android activity calls a script (UnitySendMessage), not the store's purchase callback
  pause / resume     the app goes to the background / comes back
  show               print the game state, the scene, the GUI and the text meshes
  quit";

	public static void Main(string[] args)
	{
		AdServer adServer = null;
		// Only exactly two arguments, the first being --ad-server, create the ad server from the
		// second. GameData and AndroidJavaObject are then pointed at the loopback address and
		// AdServer.DefaultPort, and the server is disposed once the input loop ends.
		if (args.Length == 2 && args[0] == "--ad-server")
		{
			adServer = new AdServer(args[1]);
			GameData.AD_SERVER_ADDRESS = "127.0.0.1";
			AndroidJavaObject.adServer = new System.Net.IPEndPoint(System.Net.IPAddress.Parse(GameData.AD_SERVER_ADDRESS), AdServer.DefaultPort);
			Console.WriteLine("ad server stand-in on 127.0.0.1:" + AdServer.DefaultPort);
		}
		// Both must come before the first load, because LoadLevelNow builds only registered scenes
		// and merely logs an unknown name.
		FlatRoad.Use();
		Scenes.Register();
		// This is set before the garage is built, so the state is already in place when its
		// scripts wake.
		GameStates.CURRENT_GAME_STATE = GameStates.GAME_STATE_MAINMENU;
		PlayerLoop.LoadLevelNow("GarageScene");
		// Loading only wakes the scripts (Awake, OnEnable); Start, Update and OnGUI come with
		// frames. Thirty frames at the default 1/60 s advance half a second, and the last OnGUI
		// pass is what Show prints.
		PlayerLoop.RunFrames(30);
		Console.WriteLine(Help);
		Show();
		string line;
		// The loop ends at the end of standard input or on quit, and blank lines are skipped.
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			if (words[0] == "quit") break;
			try
			{
				if (!Run(words)) Console.WriteLine(Help);
			}
			catch (Exception e)
			{
				// A missing or unparsable argument, such as tap with one number, throws here and
				// is reported without leaving the loop. Exceptions inside the scripts' messages
				// never reach this point, because PlayerLoop.Send logs them.
				Console.WriteLine("? " + e.Message);
			}
		}
		if (adServer != null) adServer.Dispose();
	}

	/// <summary>Carries out one typed command; false when it is not one.</summary>
	public static bool Run(string[] words)
	{
		// The words after the command are joined by single spaces, so click can name a text with
		// spaces: click Select Car looks for "Select Car". A known command returns true even when
		// it finds nothing to act on.
		string rest = string.Join(" ", words.Skip(1));
		switch (words[0])
		{
			case "click":
				Vector2? point = GUI.Find(rest);
				if (point == null) { Console.WriteLine("no button '" + rest + "' on the screen"); return true; }
				Input.Tap(point.Value);
				PlayerLoop.RunFrames(2);
				return true;
			case "tap":
				Input.Tap(new Vector2(float.Parse(words[1]), float.Parse(words[2])));
				PlayerLoop.RunFrames(2);
				return true;
			case "touch":
				Vector2 at = new Vector2(float.Parse(words[1]), float.Parse(words[2]));
				// With no touch held, this begins one at the point; otherwise the touch moves
				// there with its delta taken from the first held touch. For example, held at (100,
				// 100), touch 130 100 gives Moved with delta (30, 0).
				Touch[] current = Input.touches;
				Input.SetTouches(current.Length == 0
					? new Touch { position = at, phase = TouchPhase.Began }
					: new Touch { position = at, phase = TouchPhase.Moved, deltaPosition = at - current[0].position });
				PlayerLoop.RunFrame();
				return true;
			case "untouch":
				Input.SetTouches();
				PlayerLoop.RunFrame();
				return true;
			case "press":
				Input.PressKey(Key(words[1]));
				PlayerLoop.RunFrame();
				return true;
			case "hold":
			case "release":
				// One case serves both commands: hold passes true, release passes false.
				Input.HoldKey(Key(words[1]), words[0] == "hold");
				PlayerLoop.RunFrame();
				return true;
			case "tilt":
				Input.acceleration = new Vector3(float.Parse(words[1]), 0f, 0f);
				PlayerLoop.RunFrame();
				return true;
			case "frames":
				PlayerLoop.RunFrames(int.Parse(words[1]));
				return true;
			case "drive":
			case "pass":
			case "hit":
				// A null from FlatRoad.PlayerCar is taken to mean that no race is running.
				GameObject car = FlatRoad.PlayerCar();
				if (car == null) { Console.WriteLine("no race is running"); return true; }
				// drive runs its own N frames, so it returns without the extra frame that pass and
				// hit get.
				if (words[0] == "drive") { FlatRoad.Drive(car, float.Parse(words[1]), int.Parse(words[2])); return true; }
				// Pass and Hit return false when there is nothing to act on; the message then says
				// vehicle for pass, or names the tag given to hit.
				if (!(words[0] == "pass" ? FlatRoad.Pass(car) : FlatRoad.Hit(car, words[1])))
					Console.WriteLine("no " + (words[0] == "pass" ? "vehicle" : words[1]) + " on the road");
				PlayerLoop.RunFrame();
				return true;
			case "room":
				// The third word, a player name, is optional; without it the participant is null.
				Room(words[1], words.Length > 2 ? words[2] : null);
				PlayerLoop.RunFrame();
				return true;
			case "pause":
			case "resume":
				PlayerLoop.ApplicationPause(words[0] == "pause");
				PlayerLoop.RunFrame();
				return true;
			case "send":
				// Billing answers unpaid: only the store may call back a purchase, and it is not here.
				if (words[2] == "setBuyedCredit") { Console.WriteLine("refused: a purchase comes only from the store"); return true; }
				// A missing argument is sent as an empty string, and only an active object can be
				// found by name.
				if (!PlayerLoop.UnitySendMessage(words[1], words[2], words.Length > 3 ? words[3] : string.Empty))
					Console.WriteLine("no object '" + words[1] + "'");
				PlayerLoop.RunFrame();
				return true;
			case "show":
				Show();
				return true;
		}
		return false;
	}

	/// <summary>How many of this device's messages the other player has had.</summary>
	static int echoed;

	/// <summary>The other player of a multiplayer room, played through the stand-in's entry points.</summary>
	static void Room(string what, string name)
	{
		// A participant is made only when a name is given, and its id is p_ plus that name, so
		// room join Bot gives p_Bot.
		GPGMultiplayerParticipant other = name == null ? null
			: new GPGMultiplayerParticipant { participantId = "p_" + name, displayName = name, iconImageUrl = "file:///" + name + ".png" };
		switch (what)
		{
			case "join":
				// Starting echoed at the current count keeps messages sent before the join from
				// ever being echoed.
				echoed = GPGMultiplayer.sent.Count;
				GPGMultiplayer.Join(other);
				break;
			case "invite":
				GPGMultiplayerManager.InvitationReceived(other);
				break;
			case "echo":
				// The sender is the room's last participant; Last throws on an empty room, and
				// Main reports that.
				string sender = GPGMultiplayer.participants.Last().participantId;
				int count = GPGMultiplayer.sent.Count;
				// Each message sent since the last echo is delivered in order: with echoed at 5
				// and 8 sent, messages 5, 6 and 7 arrive and echoed ends at 8. Math.Min pulls
				// echoed back to the list's length if the list has shrunk.
				for (echoed = Math.Min(echoed, count); echoed < count; echoed++) GPGMultiplayerManager.MessageReceived(sender, GPGMultiplayer.sent[echoed].Item2);
				break;
			case "lost":
				GPGMultiplayerManager.Disconnected();
				break;
		}
	}

	static KeyCode Key(string name)
	{
		// Case is ignored, so escape works as well as Escape; an unknown name throws, and Main
		// reports it.
		return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
	}

	/// <summary>The game state, the loaded scene, what the last OnGUI pass drew and the texts of the active text meshes.</summary>
	public static void Show()
	{
		// The GUI lines come from the last OnGUI pass, and the text lines come only from active
		// objects with non-empty text.
		Console.WriteLine("scene " + Application.loadedLevelName + ", game state " + GameStates.CURRENT_GAME_STATE + ", credit " + GameData.GetCredit());
		foreach (GUIRecord r in GUI.drawn) Console.WriteLine("  " + r);
		foreach (EasyFontTextMesh text in UnityEngine.Object.FindObjectsOfType<EasyFontTextMesh>())
			if (!string.IsNullOrEmpty(text.Text)) Console.WriteLine("  text " + text.name + ": " + text.Text);
	}
}
