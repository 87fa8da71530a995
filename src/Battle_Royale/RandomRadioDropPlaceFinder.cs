/*
 * Chooses a landing point for a random supply drop. It prefers a fixed point inside the current
 * zone. Failing that, it samples up to 150 random points around a center and takes the first one
 * where all five downward rays hit the Ground layer. As a last resort it picks any fixed point.
 */
using System.Linq;
using UnityEngine;

namespace Battle_Royale
{
	public class RandomRadioDropPlaceFinder : BaseObj
	{
        [SerializeField] private Transform leftTop;
        [SerializeField] private Transform rightTop;
        [SerializeField] private Transform leftBottom;
        [SerializeField] private Transform rightBottom;
		[SerializeField] private Transform fixedRandoms;

        public Vector3 FindFreePlaceByCircle(float radius, Vector2 center)
		{
			var communicationCenter = new Vector3(center.x, transform.position.y, center.y);
			var result = Vector3.zero;

			// GetComponentsInChildren includes the fixedRandoms transform itself, so that
			// transform is also a candidate.
			var allRandoms = fixedRandoms.GetComponentsInChildren<Transform>();
			var inZone = allRandoms.Where(p => Boot.Stager.IsInZone(p.position)).ToArray();
			if(inZone.Length != 0)
			{
				return inZone[UnityEngine.Random.Range(0, inZone.Length)].position;
			}

			for (var i = 0; i < 150; i++)
			{
				// Each axis offset is in [-1, 1] times a factor up to radius, so candidates lie in
				// a square of half-width radius around the center, at this object's height.
				var randomPosShift = new Vector3(Random.Range(-1f, 1f), 0, Random.Range(-1f, 1f));
				result = communicationCenter + randomPosShift * Random.Range(0, radius);

				if (IsRightPlace(result))
				{
					return result;
				}
			}
			return allRandoms[Random.Range(0, allRandoms.Length)].position;
		}
		
		private bool IsRightPlace(Vector3 position)
		{
			// Moves this object to the candidate and leaves it there; the four corner rays and the
			// center ray each reach 100 units down.
			transform.position = new Vector3(position.x, transform.position.y, position.z);

			RaycastHit leftTopHit;
			Physics.Raycast(leftTop.position, Vector3.down, out leftTopHit, 100, 1 << LayerMask.NameToLayer("Ground"));

			RaycastHit rightTopHit;
			Physics.Raycast(rightTop.position, Vector3.down, out rightTopHit, 100, 1 << LayerMask.NameToLayer("Ground"));

			RaycastHit leftBottomHit;
			Physics.Raycast(leftBottom.position, Vector3.down, out leftBottomHit, 100, 1 << LayerMask.NameToLayer("Ground"));

			RaycastHit rightBottomHit;
			Physics.Raycast(rightBottom.position, Vector3.down, out rightBottomHit, 100, 1 << LayerMask.NameToLayer("Ground"));

			RaycastHit withCenterHit;
			Physics.Raycast(transform.position, Vector3.down, out withCenterHit, 100, 1 << LayerMask.NameToLayer("Ground"));

			if (leftTopHit.collider == null) return false;
			if (rightTopHit.collider == null) return false;
			if (leftBottomHit.collider == null) return false;
			if (rightBottomHit.collider == null) return false;
			if (withCenterHit.collider == null) return false;

			return true;
		}
				
	}
}
