/// <summary>
/// Start opens the bank window directly; OnTest opens it after a successful request, otherwise
/// shows an offline message.
/// </summary>
public class BankNetworkChecker {
	public static void Start() {
		Singleton<BankWindow>.instance.Open();
	}

	static void OnTest(StorageRequest request) {
		if ( request.success ) {
			Singleton<BankWindow>.instance.Open();
		} else {
			Singleton<MessageWindow>.instance.Show(Model.GetText("gui.internet_off"), Model.GetText("gui.internet_off_title"));
		}
	}
}
