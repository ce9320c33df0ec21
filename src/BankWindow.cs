/*
 * Shop window that lists purchasable products. Init starts a coroutine that shows the child panel
 * named after the product count, hides the other Panel children and fills each crystal_lot_N slot
 * with its product's bonus crystals, currency symbol, title and price. It also wires the slot's
 * button to Buy. Buy closes the window and passes the product index to BankManager, or shows a
 * disconnect message when storage is offline. Update raises the online or offline panel when the
 * storage state changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using System.Collections;

public class BankWindow : GameWindow<BankWindow> {

	string bankCloseReason = string.Empty;

	/// <summary>
	/// Records which layout Update last raised, so panels are reordered only when the storage state
	/// flips. It starts true, so an offline start raises Panel_Offline on the first frame.
	/// </summary>
	bool online_mode = true;

	/// <summary>
	/// Maps ISO currency codes to symbols shown instead of the first character of the localized
	/// price string; Init fills it.
	/// </summary>
	readonly Dictionary<string, string> override_symbols = new Dictionary<string, string>();

	public void Buy(int productIndex) {
		if ( Storage.state == StorageState.OFFLINE ) {
			bankCloseReason = "offline";
			Close();
			Singleton<MessageWindow>.instance.Show(Model.GetText("gui.disconnect"), Model.GetText("gui.disconnect_title"));
			return;
		}

		BankManager.instance.Purchase(productIndex);
		Close();
	}

	protected override void Init() {
		base.Init();

		override_symbols.Add("RUB", "₽");
		Singleton<Scheduler>.instance.StartCoroutine(InitUI());
	}


	IEnumerator InitUI() {
		// The coroutine reads products, bonuses and currency from BankManager.instance, which must
		// exist before Init runs.
		string currencyCode = BankManager.instance.GetCommonCurrencyCode();

		Transform tr = this.GetComponent<Transform>();
		if ( tr == null ) {
			yield break;
		}

		Transform active_panel = null;
		// With 4 products this looks for Panel_4. Every other child whose name starts with Panel
		// is deactivated.
		string panel_name = "Panel_" + BankManager.instance.GetProducts().Length;

		foreach ( Transform child_tr in tr ) {
			if ( child_tr.name.StartsWith("Panel") ) {
				if ( child_tr.name == panel_name ) {
					active_panel = child_tr;
				}
				child_tr.gameObject.SetActive(child_tr.name == panel_name);
			}
		}

		if ( active_panel == null ) {
			yield break;
		}

		int lot = 0;
		foreach ( var product in BankManager.instance.GetProducts() ) {
			BonusArtikulInfo bonusInfo = BankManager.instance.GetBonus(product);
			// The lot counter is both the slot index and the index passed to Buy, so crystal_lot_N
			// must match the order GetProducts returns.
			FillBankLot(active_panel, lot, lot, bonusInfo, product);
			lot++;
		}
	}

	void FillBankLot(Transform active_panel, int productIndex, int lotIndex, BonusArtikulInfo bonusInfo, Product product) {
		string path = "crystal_lot_" + lotIndex;
		Transform lot = active_panel.FindChild(path);
		if ( lot != null ) {

			var transform = lot.FindChild("PackSizeContainer/PackSize");
			if ( transform != null ) {
				TMPro.TextMeshProUGUI ui_view = transform.GetComponent<TMPro.TextMeshProUGUI>();
				if ( ui_view != null ) {
					var crystals = bonusInfo.GetCrystals();
					ui_view.text = crystals.ToString();
				}
			}

			transform = lot.FindChild("PackCostContainer/Crystal");
			if ( transform != null ) {
				var ui_view = transform.GetComponent<TMPro.TextMeshProUGUI>();
				if ( ui_view != null ) {
					string cur = product.metadata.isoCurrencyCode;
					string symbol = string.Empty;
					// RUB uses the mapped symbol; any other code takes character 0 of
					// localizedPriceString, which throws if that string is empty.
					if (!override_symbols.TryGetValue(cur, out symbol)) symbol = product.metadata.localizedPriceString[0].ToString();
					ui_view.text = symbol;
				}
			}

			transform = lot.FindChild("PackName");
			if ( transform != null ) {
				var ui_view = transform.GetComponent<TMPro.TextMeshProUGUI>();
				if ( ui_view != null ) {
					ui_view.text = product.metadata.localizedTitle;
				}
			}

			transform = lot.FindChild("PackCostContainer/PackCost");
			if ( transform != null ) {
				var ui_view = transform.GetComponent<TMPro.TextMeshProUGUI>();
				if ( ui_view != null ) {
					// The number comes from localizedPrice; its symbol is filled separately into
					// the Crystal text above.
					ui_view.text = product.metadata.localizedPrice.ToString();
				}
			}

			Button button = lot.gameObject.GetComponent<Button>();
			if ( button != null ) {
				// Listeners are added each time this runs and never removed.
				button.onClick.AddListener(() => this.Buy(productIndex));
			}
		} else {
			Logging.Error("bankwin: Field not found " + path);
		}
	}

	public void Update() {

		Transform TF = this.GetComponent<Transform>();
		if ( TF == null ) {
			return;
		}

		// Each branch runs once per state flip. A missing panel logs an error and leaves
		// online_mode unchanged, so the lookup repeats every frame.
		if ( Storage.state != StorageState.OFFLINE && !online_mode ) {
			string panel_name = "Panel_" + BankManager.instance.GetProducts().Length;
			Transform panel = TF.FindChild(panel_name);
			if ( panel == null ) {
				Logging.Error("bankwin: Panel layout not found (" + panel_name + ")");
				return;
			}
			panel.SetAsLastSibling();
			online_mode = true;
		} else if ( Storage.state == StorageState.OFFLINE && online_mode ) {
			string panel_name = "Panel_Offline";
			Transform panel = TF.FindChild(panel_name);
			if ( panel == null ) {
				Logging.Error("bankwin: Panel_Offline layout not found!");
				return;
			}
			panel.SetAsLastSibling();
			online_mode = false;
		}
	}


	void OnBuyCompleted(string product_id) {
		Close();
	}

	void OnBuyFailed(string message) {
		Close();
	}

	public override void Open() {
		base.Open();
		bankCloseReason = "reject";
	}
}
