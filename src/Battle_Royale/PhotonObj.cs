namespace Battle_Royale
{
	/// <summary>
	/// A pooled networked object with its PhotonView.
	/// </summary>
	public class PhotonObj : BaseObj
	{
		public PhotonView photonView { get; protected set; }

		public virtual bool IsMine { get { return photonView.isMine; } }
		public virtual bool NotMine { get { return !photonView.isMine; } }
		public bool IsMaster { get { return PhotonNetwork.isMasterClient; } }

		/// <summary>
		/// PUN's message once the object has its view id: the object is in the network now.
		/// </summary>
		private void OnPhotonInstantiate(PhotonMessageInfo info)
		{
			photonView = GetComponent<PhotonView>();
			OnPhotonSpawn();
		}

		/// <summary>
		/// Takes the object out of the network and back to its pool.
		/// </summary>
		public void PhotonDespawn()
		{
			OnPhotonDespawn();
			Despawn();
		}

		protected virtual void OnPhotonSpawn()
		{
		}

		protected virtual void OnPhotonDespawn()
		{
		}
	}
}
