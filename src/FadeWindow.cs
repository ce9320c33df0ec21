/// <summary>
/// Window sorted beneath default-order windows that ignores Close; only ForceClose closes it.
/// </summary>
public class FadeWindow : GameWindow<FadeWindow>
{
	public override int sortOrder {
		get {
			return 1;
		}
	}

	public override void Close() {
		//do not close
	}

	public void ForceClose() {
		base.Close();
	}
}
