/*
 * Hit-direction indicator. Each Damage call restarts its Animation from the start and turns the
 * pivot about Z by the given angle in degrees; enabling sets the image alpha to zero so it begins
 * hidden.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
  public class UIDamageDirection : BaseUI
  {
    [SerializeField]
    private Transform pivot;
    [SerializeField]
    private Image image;
    private Animation anim;

    private void Awake() => this.anim = this.GetComponent<Animation>();

    private void OnEnable() => this.image.color = new Color(byte.MaxValue, byte.MaxValue, byte.MaxValue, 0.0f);

    public void Damage(float angle)
    {
      this.anim.Stop();
      this.anim.Play();
      this.pivot.GetComponent<RectTransform>().rotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, angle));
    }
  }
}
