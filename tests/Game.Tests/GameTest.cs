using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: each test gets its own PlayerPrefs folder, a reset engine and the game's
/// statics as they were before any test ran; it drives the game as the host does.
/// </summary>
public abstract class GameTest : IDisposable
{
	private static List<KeyValuePair<FieldInfo, object>> initialStatics;
	private readonly string dataPath;

	protected GameTest()
	{
		dataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dataPath);
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
		Environment.SetEnvironmentVariable("GAME_PLATFORM", null);
		EngineHost.Reset();
		Advertisement.standInResult = ShowResult.Finished;
		StandInStore.acceptPurchases = false;
		ResetGameStatics();
	}

	public void Dispose()
	{
		EngineHost.Reset();
		Directory.Delete(dataPath, true);
	}

	protected static void LoadScene(string name, int frames = 3)
	{
		SceneManager.LoadScene(name);
		Frames(frames);
	}

	protected static void Frames(int count, float deltaTime = 0.05f)
	{
		for (int i = 0; i < count; i++)
			EngineHost.RunFrame(deltaTime);
	}

	protected static T Find<T>() where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	// An offline match as the menu sets it up. Once Play's scenes have loaded, the map gets the
	// test's markers, before the game mode sets the round up a frame later.
	protected static void LoadMatch(AIGameMode mode, string map, int teamA, int teamB, Action placeMarkers = null)
	{
		Scene_Play.prefs_singleplayer_gamemode_id = mode;
		Scene_Play.requestedMapName = map;
		Scene_Play.prefs_singleplayer_opponents_team_a = teamA;
		Scene_Play.prefs_singleplayer_opponents_team_b = teamB;
		Scene_Play.prefs_singleplayer_difficulity = (int)Difficulty.Hard;
		UnityEngine.Random.InitState(7);
		LoadScene("Play", 1);
		if (placeMarkers != null)
			placeMarkers();
		Frames(1);
	}

	// The match loaded and its free-gun offer declined.
	protected static PlayerCharacter StartMatch(AIGameMode mode = AIGameMode.Deathmatch, string map = "Tabs1", int teamA = 0, int teamB = 0)
	{
		LoadMatch(mode, map, teamA, teamB);
		DeclineFreeGun();
		return PlayerCharacter.Singleton;
	}

	// The free-gun offer opens with the match and pauses the round until the player answers it.
	protected static void DeclineFreeGun()
	{
		Frames(2);
		Dialog_DialogFreeGun.Singleton.Response_No();
		Frames(2);
	}

	protected static void Press(KeyCode key, int frames = 1)
	{
		Input.SetKey(key, true);
		Frames(frames);
		Input.SetKey(key, false);
		Frames(1);
	}

	// A mouse button held for the given frames, then let go.
	protected static void Click(int button = 0, int frames = 1)
	{
		Input.SetMouseButton(button, true);
		Frames(frames);
		Input.SetMouseButton(button, false);
		Frames(1);
	}

	// The seated player holds W for a second, then the turn key too for half a second: how far the
	// vehicle went forward in the first (x) and how far it turned in the second (y, degrees, right
	// positive). The keys stay held.
	protected static Vector2 DriveAndTurn(Vehicle veh, KeyCode turn)
	{
		Vector3 start = veh.transform.position;
		Vector3 forward = veh.transform.forward;
		Input.SetKey(KeyCode.W, true);
		Frames(20);
		float ahead = Vector3.Dot(veh.transform.position - start, forward);
		float yaw = veh.transform.eulerAngles.y;
		Input.SetKey(turn, true);
		Frames(10);
		return new Vector2(ahead, Mathf.DeltaAngle(yaw, veh.transform.eulerAngles.y));
	}

	// The mouse turns the view up (positive) or down (negative).
	protected static void Look(float mouseY)
	{
		Input.SetAxis("Mouse Y", mouseY);
		Frames(1);
		Input.SetAxis("Mouse Y", 0f);
		Frames(1);
	}

	protected static void AssertNoScriptExceptions()
	{
		Assert.True(EngineHost.Exceptions.Count == 0, string.Join("\n", EngineHost.Exceptions));
	}

	/// <summary>
	/// Puts every static field of the game's scripts back to the value it had before the first
	/// test; collections come back as fresh copies.
	/// </summary>
	private static void ResetGameStatics()
	{
		if (initialStatics == null)
		{
			initialStatics = new List<KeyValuePair<FieldInfo, object>>();
			foreach (Type type in typeof(Core).Assembly.GetTypes())
			{
				if (type.IsGenericTypeDefinition || type.IsDefined(typeof(CompilerGeneratedAttribute)) || type.Name.Contains("<"))
					continue;
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!field.IsLiteral && !field.IsInitOnly && !field.Name.Contains("<"))
						initialStatics.Add(new KeyValuePair<FieldInfo, object>(field, Copy(field.GetValue(null))));
				}
			}
		}
		foreach (KeyValuePair<FieldInfo, object> entry in initialStatics)
			entry.Key.SetValue(null, Copy(entry.Value));
	}

	private static object Copy(object value)
	{
		if (value is Array array)
			return array.Clone();
		if (value == null || value is string || value.GetType().IsValueType || value is Delegate || value is UnityEngine.Object)
			return value;
		if (value.GetType().GetConstructor(Type.EmptyTypes) == null)
			return value;

		object copy = Activator.CreateInstance(value.GetType());
		if (value is IDictionary dictionary)
		{
			foreach (DictionaryEntry item in dictionary)
				((IDictionary)copy).Add(item.Key, item.Value);
		}
		else if (value is IList list)
		{
			foreach (object item in list)
				((IList)copy).Add(item);
		}
		return copy;
	}
}
