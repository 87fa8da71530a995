/*
 * Scales a button's icon and a group of related rects down while the button is pressed and back up
 * on release, driven by ButtonAdvanced events.
 */
using Battle_Royale;
using UnityEngine;
using System.Collections.Generic;

namespace Battle_Royale
{ 
	public class IconResizer: MonoBehaviour{

		[SerializeField]
		private ButtonAdvanced button;
		[SerializeField]
		private RectTransform target;
		[SerializeField]
		private List<RectTransform> targetGroup;
		[SerializeField]
		private Vector3 upSizeScale = new Vector3(1, 1, 1);
		[SerializeField]
		private Vector3 downSizeScale = new Vector3(0.95f, 0.95f, 0.95f);

		private bool isDown;

		void Start(){
			this.button.OnUp += (btn) => {
				this.isDown = false;
				this.target.localScale = this.upSizeScale;
				this.ResizeTargetGroup(this.upSizeScale);
			};

			this.button.OnDown += (btn) => {
				isDown = true;
				this.target.localScale = this.downSizeScale;
				this.ResizeTargetGroup(this.downSizeScale);
			};

			// While the button is held, leaving it restores the up scale and entering again
			// shrinks it; without a press, hovering changes nothing.
			this.button.OnEnter += (btn) => {
				if (isDown){
					this.target.localScale = this.downSizeScale;
					this.ResizeTargetGroup(this.downSizeScale);
				}
			};
			this.button.OnExit += (btn) => {
				if (isDown){
					this.target.localScale = this.upSizeScale;
					this.ResizeTargetGroup(this.upSizeScale);
				}
			};
		}

		/// <summary>
		/// Every group member gets the same scale as the main target.
		/// </summary>
		private void ResizeTargetGroup(Vector3 size){
			foreach (var targetRT in this.targetGroup)
			{
				targetRT.localScale = size;
			}
		}
	}
}
