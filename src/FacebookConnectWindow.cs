/// <summary>
/// Window that sends an SRSAppRequests storage request and closes itself when the request's
/// callback arrives.
/// </summary>
public class FacebookConnectWindow : GameWindow<FacebookConnectWindow>
{
	public void Connect() {
		Storage.DoRequest( new SRSAppRequests(), result => {
			OnFacebookConnected( result );
		} );
	}

	private void OnFacebookConnected(StorageRequest result) {
		this.Close();
	}
}
