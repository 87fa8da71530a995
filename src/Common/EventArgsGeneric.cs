/*
 * Event argument classes that carry one to four values of independent types, exposed as Object1
 * through Object4 and set only by the constructor. Sharing one name with different arity lets
 * callers pick a class by its type parameter count.
 */
using System;

namespace Common
{
	public class EventArgsGeneric<T, U> : EventArgs 
	{
		public EventArgsGeneric(T object1, U object2) 
		{
			Object1 = object1;
			Object2 = object2;
		}
		
		public T Object1 { get; private set; }
		public U Object2 { get; private set; }
	}

	/// <summary>
	/// Unlike the single-value class in Battle_Royale, this one exposes its value as Object1.
	/// </summary>
	public class EventArgsGeneric<T> : EventArgs 
	{
		public EventArgsGeneric(T object1) 
		{
			Object1 = object1;
		}
		
		public T Object1 { get; private set; }
	}

	public class EventArgsGeneric<T1, T2, T3> : EventArgs 
	{
		public EventArgsGeneric(T1 object1, T2 object2, T3 object3) 
		{
			Object1 = object1;
			Object2 = object2;
			Object3 = object3;
		}
		
		public T1 Object1 { get; private set; }
		public T2 Object2 { get; private set; }
		public T3 Object3 { get; private set; }
	}

	public class EventArgsGeneric<T1, T2, T3, T4> : EventArgs 
	{
		public EventArgsGeneric(T1 object1, T2 object2, T3 object3, T4 object4) 
		{
			Object1 = object1;
			Object2 = object2;
			Object3 = object3;
			Object4 = object4;
		}
		
		public T1 Object1 { get; private set; }
		public T2 Object2 { get; private set; }
		public T3 Object3 { get; private set; }
		public T4 Object4 { get; private set; }
	}
}
