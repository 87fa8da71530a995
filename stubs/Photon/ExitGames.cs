// Stand-in for ExitGames.Client.Photon (Photon's client library under PUN): Hashtable, OperationResponse, and the imported StructWrapping namespace.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
	public class Hashtable : Dictionary<object, object>
	{
	}

	public class OperationResponse
	{
	}
}

namespace ExitGames.Client.Photon.StructWrapping
{
	// The game only imports this namespace; a namespace with no type does not reach other assemblies.
	internal static class NamespaceMarker
	{
	}
}
