/*
 * Game-over window that Close cannot dismiss. NewGame shows the preloader, waits one second, then
 * starts a new game through it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameOverWindow : GameWindow<GameOverWindow>
{
	public string groupUrl;

	public void NewGame() {
		StartCoroutine( DoNewGame() );
	}

	public IEnumerator DoNewGame() {
		Preloader.Show();
		yield return new WaitForSeconds( 1f );
		this.Close();
		Preloader.instance.NewGame();
	}

	public void GoSocialGroup() {
		Application.OpenURL( this.groupUrl );
	}

	public override void Close() {
		//do not close
	}
}
