/*
 * In-game chat panel. Typed messages go to the local player's character through the send button
 * or, on touch devices, through a native keyboard polled in Update. Incoming messages are spawned
 * from a typed pool under content, and ClearChat despawns them all.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
  public class UIGameLog : BaseUI
  {
    [SerializeField]
    private ButtonAdvanced btnChat;
    [SerializeField]
    private ButtonAdvanced psedoBtn;
    [SerializeField]
    private InputField inputChat;
    [SerializeField]
    private ButtonAdvanced btnSend;
    [SerializeField]
    private GameObject chatPrefab;
    [SerializeField]
    private Transform content;
    [Header("Localization"), SerializeField]
    private Text btnSendText;
    private Localization localization;
    private TouchScreenKeyboard keyboard;
    /// <summary>
    /// Set once a finished keyboard has been handled, so its text is sent only once; reset when a
    /// new keyboard opens.
    /// </summary>
    private bool done;
    private TypedPool _pool;

    protected override void OnSpawn()
    {
      this._pool = Boot.Instance.GetTypedPool(typeof (UIChatMessage), "UIChatMessage");
      this.localization = Boot.Localization;
      this.localization.OnLanguageChanged += this.InitLocalization;
      this.psedoBtn.OnClick += btn =>
      {
        Debug.Log("keyboard");
        this.done = false;
        this.keyboard = TouchScreenKeyboard.Open(this.inputChat.text);
      };
      this.btnChat.OnClick += btn => this.chatPrefab.SetActive(!this.chatPrefab.activeSelf);
      this.btnSend.OnClick += btn =>
      {
        // Whitespace-only input is ignored; non-empty text is sent untrimmed here, while the
        // keyboard path trims it.
        if (this.inputChat.text.Trim().Length == 0)
          return;
        Boot.NetGame.SelfPlayer.Character.SendChatMessage(this.inputChat.text);
        this.inputChat.text = string.Empty;
      };
    }

    private void Update()
    {
      // Waits until the keyboard reports done; a null keyboard means none has been opened yet.
      if (this.keyboard == null || !this.keyboard.done || this.done)
        return;
      this.done = true;
      if (this.keyboard.text.Trim().Length == 0)
        return;
      Boot.NetGame.SelfPlayer.Character.SendChatMessage(this.keyboard.text.Trim());
      this.inputChat.text = string.Empty;
    }

    public void InitLocalization() => this.btnSendText.text = this.localization.Get("send");

    public void SendChatMessage(string message)
    {
      // Each message becomes a new pooled UIChatMessage under content.
      UIChatMessage uiChatMessage = Boot.Spawn<UIChatMessage>(this.content);
      uiChatMessage.SetMessage(message);
      uiChatMessage.SetEnabled(true);
    }

    public void ClearChat() => this._pool.DespawnAll();

    public void ShowChat(bool show) => this.chatPrefab.SetActive(show);
  }
}
