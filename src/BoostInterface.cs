/*
 * Speed-up dialog for a running interaction. ShowInterface opens it and assigns the progress,
 * whose sprite goes into recipeImage. Each frame shows the remaining time and speed-up price, and
 * closes once the progress is null or has finished. Boost spends through progress.Boost when money
 * covers the price, otherwise opens the bank, and closes either way.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BoostInterface : GameWindow<BoostInterface> {

	public TextMeshProUGUI periodTitle;
	public TextMeshProUGUI costTitle;
	public Image recipeImage;
	public GameObject btnBoost;

	IInteractionProgress _progress;
	IInteractionProgress progress { 
		get { return _progress; }
		set {
			_progress = value;
			if ( _progress == null ) recipeImage.sprite = null;
			else recipeImage.sprite = _progress.sprite;
		}
	}

	void Update() {
		if ( progress == null ) {
			Close();
			return;
		}
		periodTitle.text = Model.TimeToString(progress.remainingTime, TimeFormat.TIME_HHh_MMm_SSs);
		costTitle.text = Model.SpeedUpPrice(progress.remainingTime).ToString("F0");
		if ( progress.remainingTime <= 0 ) {
			Close();
		}
		btnBoost.GetComponent<Image>().color = Color.white;
	}

	public void Boost() {
		int price = Model.SpeedUpPrice(progress.remainingTime);
		var money = Singleton<Inventory>.instance.GetItem(Model.MONEY_UID);
		
		if (money.count < price) {
			BankNetworkChecker.Start();
		} else {
			progress.Boost();
		}
		Close();
	}

	public static void ShowInterface (IInteractionProgress progress) {
		Singleton<BoostInterface>.instance.Open();
		Singleton<BoostInterface>.instance.progress = progress;
	}
}
