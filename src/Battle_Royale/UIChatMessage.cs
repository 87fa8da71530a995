/*
 * Pooled chat line: SetMessage writes the text, and despawning clears it so a reused instance
 * starts empty.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIChatMessage : BaseObj
    {

        [SerializeField] private Text _text;
        
        public UIChatMessage()
        {
        }
        public override int PreSpawn
        {
            get { return 16; }
        }
        protected override void OnSpawn()
        {
            base.OnSpawn();
            // Replaces the serialized reference with the Text component on this same object.
            _text = GetComponent<Text>();
        }
        protected override void OnDespawn()
        {
            base.OnDespawn();
            _text.text = string.Empty;
        }

        public void SetMessage(string message)
        {
            _text.text = message;
        }
    }
}
