/*
 * Event arguments that wrap one value of any type, read through SomeObject.
 */
using System;

namespace Battle_Royale
{
	public class EventArgsGeneric<T> : EventArgs {
		private T _someObj;
		
		public EventArgsGeneric(T obj) {
			_someObj = obj;
		}
		
		public T SomeObject {
			get { return _someObj; }
		}
	}
}
