/*
 * Promo panel that loads the promo image on start. It can be dismissed by tapping outside unless
 * the promo is forced, and Download opens the promo.
 */
using UnityEngine;

public class PromoPanel : Panel {
    protected override void OnStart()
    {
        base.OnStart();

        GetComponentInChildren<WebImage>().Load(GameManager.instance.promoImage);

        cancelByClickBlank = !EzRemoteConfig.promoForce;
    }

    public void Download()
    {
        OnClick("Download");

        GameManager.instance.GotoPromo();

        Close();
    }
}
