// Stand-in for Photon.MonoBehaviour and Photon.PunBehaviour (Photon PUN classic 1.x base classes of networked scripts).
namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView
		{
			get { return GetComponent<PhotonView>(); }
		}
	}

	public class PunBehaviour : MonoBehaviour
	{
		public virtual void OnOwnershipTransfered(object[] viewAndPlayers)
		{
		}
	}
}
