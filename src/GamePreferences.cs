/*
 * Holds game settings set in the inspector, plus references to core prefabs, GUI windows, icons
 * and audio clips, all reached through the static instance. Awake makes the first component to
 * wake the instance and keeps its GameObject across scene loads. Any later copy removes only
 * itself as a component and leaves its GameObject in place.
 */
using System;
using UnityEngine;

[AddComponentMenu("")]
public class GamePreferences : MonoBehaviour
{
	[Header("Settings")]
	public StorageType storage;
	public bool forceRemoteBundles;
	public bool useBundles;
	/// <summary>
	/// The Range attributes limit these values to 0..1 only in the inspector, so code can still
	/// assign other values.
	/// </summary>
	[Range(0.0f, 1.0f)]
	public float musicVolume;
	[Range(0.0f, 1.0f)] 
	public float itemAnimationDelay;

	[Header("Outline & Overlay")]
	public bool enableOutline;
	public Material outlineMaterial;
	public Color outlineColor;
	public Material overlayMaterial;
	public Color overlayColor;
	
	[Header("Core Prefabs (Singletons)")]
	public GameObject player;
	public GameObject mainCamera;
	public GameObject gameInterface;
	public GameObject characterModel;
	public GameObject preloader;
	public GameObject eventSystem;
	public GameObject logging;

	/// <summary>
	/// The Space and Header attributes stacked here only change the inspector layout, not
	/// behaviour.
	/// </summary>
	[Space(10)]
	[Space(10)]
	[Header("GUI")]
	[Header("Main Interface")]
	public RuntimeAnimatorController defaultWindowAnimator;
	public GameObject questInventory;
	public GameObject experienceBar;
	public GameObject energyBar;
	public GameObject moneyBar;
	public GameObject manaBar;
	public GameObject levelUpInterface;
	public GameObject buyEnergyInterface;
	public GameObject bankInterface;
	public GameObject cutSceneSkip;
	public GameObject chooseAccountInterface;
	public GameObject simpleMessage;
	public GameObject socialRequestsInterface;
	public GameObject pointingHand;
	public GameObject pointingHandQuest;
	public GameObject disconnectInterface;
	public GameObject lilobusInterface;
	public GameObject mainMenuButton;

	[Header("Icons")]
	public GameObject bubble;
	public GameObject interactiveIcon;
	public GameObject exitIcon;
	public GameObject itemInteractiveIcon;
	public GameObject lilobusDecorTimer;
	public GameObject craftIcon;
	public GameObject craftProgressIcon;
	public GameObject deferredInteraciveIcon;
	public GameObject lilobusDecorContext;


	[Header("Custom windows")]
	public GameObject comixInterface;
	public GameObject dialogsInterface;
	public GameObject craftInterface;
	public GameObject lilobusCraftInterface;
	public GameObject craftProgressInterface;
	public GameObject questInterface;
	public GameObject gameOverInterface;
	public GameObject saveInterface;
	public GameObject fadeWindow;
	public GameObject promptWindow;
	public GameObject promptInputWindow;
	public GameObject mapWindow;
	public GameObject grindWindow;
	public GameObject feedbackLandingWindow;
	public GameObject facebookConnectWindow;
	public GameObject rateUsFirst;
	public GameObject rateUsNo;
	public GameObject rateUsYes;

	[Header("Audio")]
	public AudioClip openWindow;
	public AudioClip closeWindow;
	public AudioClip bubbleSound;
	public AudioClip bubbleCloseSound;
	public AudioClip nextDialog;
	public AudioClip nextComix;
	public AudioClip hideComix;
	public AudioClip manaCollectSound;
	public AudioClip resourceDropSound;
	public AudioClip questItemDropSound;
	public AudioClip buttonSound;
	public AudioClip questCompleteSound;
	public AudioClip questUpdateSound;


	/// <summary>
	/// The default is 3, and the inspector slider limits it to 0..10.
	/// </summary>
	[Range(0.0f, 10.0f)]
	public float interactionRadius = 3.0f;

	/// <summary>
	/// It is set by the first Awake to run and never replaced afterwards, so it stays null until
	/// some GamePreferences has woken.
	/// </summary>
	public static GamePreferences instance;

	public void Awake()
	{
		if (instance == null)
		{
			instance = this;
			// DontDestroyOnLoad keeps the whole GameObject, so every component on it also survives
			// scene changes.
			DontDestroyOnLoad(gameObject);
		}
		else if (instance != this)
		{
			// A later copy never becomes the instance, so its inspector values are never read
			// through it.
			Destroy(this);
		}
	}
}
