// Stand-in for Messenger (the Unity-wiki "CSharpMessenger Extended" event hub): Messenger, Messenger<T>,
// Messenger<T,U> and the Callback delegates over one shared table of message name -> listeners.
using System;
using System.Collections.Generic;

/// <summary>
/// Listeners are combined per message name and stay until Cleanup, as this stub has no
/// RemoveListener, unlike the library; adding a listener of another delegate type under a name
/// already in use throws ListenerException.
/// </summary>
public delegate void Callback();
public delegate void Callback<T>(T arg1);
public delegate void Callback<T, U>(T arg1, U arg2);

public static class MessengerInternal
{
	internal static readonly Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

	public class ListenerException : Exception
	{
		public ListenerException(string msg) : base(msg) { }
	}

	public class BroadcastException : Exception
	{
		public BroadcastException(string msg) : base(msg) { }
	}

	// "Callback<Int32, String>" rather than "Callback`2[...]".
	static string Signature(Type t)
	{
		if (!t.IsGenericType) return t.Name;
		string n = t.Name.Substring(0, t.Name.IndexOf('`'));
		return n + "<" + string.Join(", ", Array.ConvertAll(t.GetGenericArguments(), Signature)) + ">";
	}

	internal static void AddListener(string eventType, Delegate listener)
	{
		Delegate d;
		eventTable.TryGetValue(eventType, out d);
		if (d != null && d.GetType() != listener.GetType())
			throw new ListenerException(string.Format(
				"Attempting to add listener with inconsistent signature for event type {0}. Current listeners have type {1} and listener being added has type {2}",
				eventType, Signature(d.GetType()), Signature(listener.GetType())));
		eventTable[eventType] = Delegate.Combine(d, listener);
	}

	// The current listeners as T (a delegate is immutable, so invoking it is a snapshot), null when none.
	internal static T Get<T>(string eventType) where T : Delegate
	{
		Delegate d;
		if (!eventTable.TryGetValue(eventType, out d) || d == null) return null;
		T t = d as T;
		if (t == null)
			throw new BroadcastException(string.Format(
				"Broadcasting message {0} but listeners have a different signature than the broadcaster. Listeners have type {1}, the broadcaster expects {2}",
				eventType, Signature(d.GetType()), Signature(typeof(T))));
		return t;
	}
}

public static class Messenger
{
	public static void AddListener(string eventType, Callback handler) { MessengerInternal.AddListener(eventType, handler); }

	public static void Broadcast(string eventType)
	{
		Callback c = MessengerInternal.Get<Callback>(eventType);
		if (c != null) c();
	}

	// Drops every listener of every signature.
	public static void Cleanup() { MessengerInternal.eventTable.Clear(); }
}

public static class Messenger<T>
{
	public static void AddListener(string eventType, Callback<T> handler) { MessengerInternal.AddListener(eventType, handler); }

	public static void Broadcast(string eventType, T arg1)
	{
		Callback<T> c = MessengerInternal.Get<Callback<T>>(eventType);
		if (c != null) c(arg1);
	}
}

public static class Messenger<T, U>
{
	public static void AddListener(string eventType, Callback<T, U> handler) { MessengerInternal.AddListener(eventType, handler); }

	public static void Broadcast(string eventType, T arg1, U arg2)
	{
		Callback<T, U> c = MessengerInternal.Get<Callback<T, U>>(eventType);
		if (c != null) c(arg1, arg2);
	}
}
