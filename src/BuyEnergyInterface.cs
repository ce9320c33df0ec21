/*
 * Energy purchase dialog. ClickBuy closes without buying when energy is already at its maximum. It
 * buys through Storage when money covers the fixed price, and otherwise sends the player to the
 * bank. The ask and invite buttons close the window and send storage requests. A successful invite
 * chains a second request whose bonus items go into the inventory.
 */
using UnityEngine;

public class BuyEnergyInterface : GameWindow<BuyEnergyInterface> {

    public RectTransform buttonClose;
	public TMPro.TextMeshProUGUI buyEnergyPrice;
	public UnityEngine.UI.Button buttonBuyForCrystals;
	public RectTransform disableCover;

    public void Start() {
        buyEnergyPrice.text = Model.SC_ENERGY_PRICE.ToString();
    }

	public override void Open() {
		base.Open();
		// The cover's OfflineBankController shows it and locks Buy only while offline, also when the
		// connection changes with the window open.
		disableCover.gameObject.SetActive(true);
	}

	public void ClickCover() {
		Close();
		Singleton<MessageWindow>.instance.Show(Model.GetText("gui.disconnect"), Model.GetText("gui.disconnect_title"));
	}

    public void ClickBuy() {
		// Energy and its cap are both inventory item counts; a count at or above the cap means
		// full.
		if ( Singleton<Inventory>.instance.GetItem(Model.ENERGY_UID).count >= Singleton<Inventory>.instance.GetItem(Model.ENERGYMAX_UID).count ) {
            Close();
            return;
        }

        if (Model.SC_ENERGY_PRICE <= Singleton<Inventory>.instance.GetItem(Model.MONEY_UID).count) {
			Storage.BuyEnergy();
            Close();
		} else {
            Close();
            BankNetworkChecker.Start();
        }
	}

	public void ClickAsk(){
		Close();
		Storage.DoRequest(new SRSRequestItem(RequestType.Ask, Model.ENERGY_UID, 1), OnRequestItem);
	}

	static void OnRequestItem(StorageRequest request) {
		// Only failures that carry failText show a message; other failures pass silently.
		if ( !request.success && (request as SRSRequestItem).failText != null ) {
			Singleton<MessageWindow>.instance.Show((request as SRSRequestItem).failText);
		}
	}

	public void ClickInvite(){
		Close();
		Storage.DoRequest(new SRSInvite(), OnInvite);
	}

	static void OnInvite(StorageRequest request) {
		if ( request.success ) {
			// The bonus request is built from the sends returned by the invite request.
			Storage.DoRequest(new SRGetInviteBonus((request as SRSInvite).sends), OnInviteBonus);
		}
	}

	static void OnInviteBonus(StorageRequest request) {
		if ( request.success ) {
			foreach ( var item in (request as SRGetInviteBonus).bonus ) {
				// Items are added with notify false.
				Singleton<Inventory>.instance.AddItem<InviteTraffic>(item, notify: false);
			}
		}
	}
}
