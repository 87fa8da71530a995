// Stand-in for UnityEngine.AndroidJavaObject/AndroidJavaClass (Unity's Java bridge): there is no Java VM here, so every call does nothing; object-valued answers are inert objects, so merely loading a class that reaches Java never throws.
namespace UnityEngine
{
	public class AndroidJavaObject
	{
		internal AndroidJavaObject()
		{
		}

		public T Call<T>(string methodName, params object[] args)
		{
			return Inert<T>();
		}

		public void Call(string methodName, params object[] args)
		{
		}

		internal static T Inert<T>()
		{
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject() : default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
		{
		}

		public T GetStatic<T>(string fieldName)
		{
			return Inert<T>();
		}
	}
}
