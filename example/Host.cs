using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// Plays the player's hands and eyes: each typed command of the README, against the running scenes.
public class Host
{
	public const float FrameTime = 1f / 30f;

	// Extra parts of `show` that a scene adds (the board, the kiosk's login state, the device's notifications).
	public static readonly List<Action<TextWriter>> ShowParts = new List<Action<TextWriter>>();

	// Extra commands that a scene adds (touch, drag): name -> action on the arguments.
	public static readonly Dictionary<string, Action<string[], TextWriter>> Commands = new Dictionary<string, Action<string[], TextWriter>>();

	// The UI events, other than buttons, that a scene hooks to a method ("CLASS.METHOD": pointer handlers, forms).
	public static readonly HashSet<string> Wired = new HashSet<string>();

	private readonly TextWriter output;

	public Host(TextWriter output)
	{
		this.output = output;
	}

	public void Start(string scene)
	{
		EngineHost.LoadScene(scene);
		EngineHost.RunFrame(FrameTime);
	}

	public void Stop()
	{
		EngineHost.SetApplicationPause(true);
	}

	// Runs one command; false when the run must end.
	public bool Execute(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#"))
		{
			return true;
		}
		try
		{
			switch (words[0])
			{
				case "quit":
					return false;
				case "wait":
					EngineHost.RunSeconds(float.Parse(words[1], CultureInfo.InvariantCulture));
					break;
				case "show":
					Show();
					break;
				case "tap":
					Tap(words);
					break;
				case "key":
					EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
					EngineHost.RunFrame(FrameTime);
					EngineHost.RunFrame(FrameTime);
					break;
				case "type":
					Type(line.Trim().Length > 4 ? line.Trim().Substring(5) : "");
					break;
				case "pause":
					EngineHost.SetApplicationPause(true);
					EngineHost.RunFrame(FrameTime);
					break;
				case "resume":
					EngineHost.SetApplicationPause(false);
					EngineHost.RunFrame(FrameTime);
					break;
				default:
					Action<string[], TextWriter> command;
					if (Commands.TryGetValue(words[0], out command))
					{
						command(words, output);
					}
					else
					{
						output.WriteLine("unknown command: " + words[0]);
					}
					break;
			}
		}
		catch (Exception e)
		{
			output.WriteLine("error: " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException.Message : e.Message));
		}
		return true;
	}

	// tap CLASS.METHOD [ARG ...] [#INDEX]: calls the public method on the active CLASS component, as a button wired to it.
	private void Tap(string[] words)
	{
		if (InputIsOff())
		{
			output.WriteLine("input is off");
			return;
		}
		int dot = words[1].LastIndexOf('.');
		string className = words[1].Substring(0, dot);
		string methodName = words[1].Substring(dot + 1);
		List<string> args = new List<string>();
		int index = 0;
		for (int i = 2; i < words.Length; i++)
		{
			if (words[i].StartsWith("#"))
			{
				index = int.Parse(words[i].Substring(1));
			}
			else
			{
				args.Add(words[i]);
			}
		}
		List<MonoBehaviour> found = FindActive(className);
		if (index >= found.Count)
		{
			output.WriteLine("no active " + className + (index > 0 ? " #" + index : ""));
			return;
		}
		MonoBehaviour target = found[index];
		if (!IsWired(target, methodName))
		{
			output.WriteLine(words[1] + ": its button is not shown and no UI event of the scene calls it");
			return;
		}
		foreach (MethodInfo method in target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
		{
			ParameterInfo[] parameters = method.GetParameters();
			if (method.Name != methodName || parameters.Length != args.Count)
			{
				continue;
			}
			object[] values = new object[args.Count];
			for (int i = 0; i < args.Count; i++)
			{
				Type type = parameters[i].ParameterType;
				values[i] = type.IsEnum ? Enum.Parse(type, args[i], true) : Convert.ChangeType(args[i], type, CultureInfo.InvariantCulture);
			}
			method.Invoke(target, values);
			EngineHost.RunFrame(FrameTime);
			return;
		}
		output.WriteLine("no method " + methodName + " with " + args.Count + " arguments on " + className);
	}

	// Only what the scene wires: a shown caption [METHOD] (or [METHOD ARG]) under the component, its button, or a
	// UI event of Wired.
	private static bool IsWired(MonoBehaviour target, string methodName)
	{
		foreach (Text caption in target.GetComponentsInChildren<Text>())
		{
			if (caption.name == "[" + methodName + "]" || caption.name.StartsWith("[" + methodName + " "))
			{
				return true;
			}
		}
		return Wired.Contains(target.GetType().Name + "." + methodName);
	}

	// A scene with EventSystems but none active and enabled takes no UI input.
	private static bool InputIsOff()
	{
		bool any = false;
		foreach (GameObject root in EngineHost.GetRootObjects())
		{
			foreach (EventSystem system in root.GetComponentsInChildren<EventSystem>(true))
			{
				if (system.isActiveAndEnabled)
				{
					return false;
				}
				any = true;
			}
		}
		return any;
	}

	// The active components of a class, in hierarchy order.
	public static List<MonoBehaviour> FindActive(string className)
	{
		List<MonoBehaviour> found = new List<MonoBehaviour>();
		foreach (GameObject root in EngineHost.GetRootObjects())
		{
			foreach (MonoBehaviour behaviour in root.GetComponentsInChildren<MonoBehaviour>())
			{
				if (behaviour.GetType().Name == className && behaviour.isActiveAndEnabled)
				{
					found.Add(behaviour);
				}
			}
		}
		return found;
	}

	private void Type(string text)
	{
		foreach (GameObject root in EngineHost.GetRootObjects())
		{
			foreach (InputField field in root.GetComponentsInChildren<InputField>())
			{
				if (field.gameObject.activeInHierarchy)
				{
					field.text = text;
					EngineHost.RunFrame(FrameTime);
					return;
				}
			}
		}
		output.WriteLine("no active input field");
	}

	private void Show()
	{
		EngineHost.RunGUI();
		output.WriteLine("== time " + Time.time.ToString("0.0", CultureInfo.InvariantCulture) + "s");
		foreach (UIScreenManager screen in FindAllActive<UIScreenManager>())
		{
			output.WriteLine((IsPopUp(screen) ? "pop-up " : "screen ") + screen._uniqueScreenId);
			foreach (Text text in screen.GetComponentsInChildren<Text>())
			{
				if (!string.IsNullOrEmpty(text.text))
				{
					output.WriteLine("  " + text.name + ": " + text.text.Replace("\n", " "));
				}
			}
		}
		foreach (Action<TextWriter> part in ShowParts)
		{
			part(output);
		}
	}

	private static bool IsPopUp(UIScreenManager screen)
	{
		PopUpsManager popUps = PopUpsManager.GetInstance();
		return popUps != null && Array.IndexOf(popUps._popUps, screen) >= 0;
	}

	public static List<T> FindAllActive<T>() where T : Component
	{
		List<T> found = new List<T>();
		foreach (GameObject root in EngineHost.GetRootObjects())
		{
			found.AddRange(root.GetComponentsInChildren<T>());
		}
		return found;
	}
}
