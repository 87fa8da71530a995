using UnityEngine;

/// <summary>
/// ScriptableObject subclass that declares no fields or methods.
/// </summary>
public class KeychainPluginPath : ScriptableObject
{	
}
