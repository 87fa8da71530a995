/*
 * Extension methods that invoke an event handler only if it has subscribers, so raising an event
 * that has none does nothing.
 */
using System;

public static class EventHandlerExtensions
{
	public static void SafeRaise(this EventHandler handler, object sender, EventArgs e)
	{
		if (handler!= null)
		{
			handler(sender, e);
		}
	}

	public static void SafeRaise<TEventArgs>(this EventHandler<TEventArgs> handler, object sender, TEventArgs e)
		where TEventArgs : EventArgs
	{
		if (handler!= null)
		{
			handler(sender, e);
		}
	}
}
