/*
 * Shows an ad offer popup that enables one random image from its list each time it is displayed.
 * The link button clears a stored settings flag, opens the configured link and closes. Closing
 * clears the root's current-offer reference, destroys the popup, and forces garbage collection and
 * an unload of unused assets.
 */
using System;
using System.Collections.Generic;
using Battle_Royale;
using UnityEngine;
using UnityEngine.UI;

public class UIAdOffer : BaseUI
{
    [SerializeField] private AdOfferType offerType;
    [SerializeField] private string androidLink;
    [SerializeField] private ButtonAdvanced ClickButton;
    [SerializeField] private ButtonAdvanced CloseButton;
    [SerializeField] private List<Image> buttonImages = new List<Image>();

    protected override void OnSpawn()
    {
        InitLocalization();
        ClickButton.OnClick += button => { OnLinkButtonClick(); };
        CloseButton.OnClick += button => { Close(null); };
    }

    protected override void OnShow()
    {
        SetRandomButtonImage();
    }

    private void SetRandomButtonImage()
    {
        foreach (var image in buttonImages)
        {
            image.gameObject.SetActive(false);
        }

        // The integer Range excludes its maximum, giving 0 to Count-1; an empty list makes the
        // next line throw.
        var rndIndex = UnityEngine.Random.Range(0, buttonImages.Count);
        buttonImages[rndIndex].gameObject.SetActive(true);
    }

    private void OnLinkButtonClick()
    {
        Settings.Inst.AdOfferShows.SetBool(false);
        Application.OpenURL(androidLink);
        Close(null);
    }

    private void InitLocalization()
    {
    }

    /// <summary>
    /// The button parameter is unused; both callers pass null.
    /// </summary>
    private void Close(ButtonAdvanced button)
    {
        Boot.UIRoot.currentOffer = null;
        Destroy(gameObject);
        GC.Collect();
        Resources.UnloadUnusedAssets();
    }
}
