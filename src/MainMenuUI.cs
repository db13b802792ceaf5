/*
 * Runs an immediate-mode main menu: a sliding splash, a row of four buttons, a help screen, a
 * settings panel and a quit dialog. A few bool flags pick what OnGUI draws: isQuit switches
 * between the menu and the quit dialog, and isMainMenu, isMainMenuHelp and isSettings select
 * panels inside the menu. Sound and music choices are stored in PlayerPrefs as the strings "True"
 * and "False". Every click sound checks "Sound Status". Update moves frame-based animation
 * counters, and Button_Anim, scheduled from OnGUI, sets the flag that lets Update move the two
 * button counters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class MainMenuUI : MonoBehaviour
{
    // GUI:
    private string deviceName;

    //Bools
    private bool isMainMenu;
    private bool isGamePlay;
    private bool isPause;

    private bool isMainMenuHelp;
    private bool isQuit;   
    private bool isSettings;
        
    //DIALOG VARIABLES
    private Texture2D mainMenuBtnBG;
        
    
         private Texture texQuit, PlayBtn, helpBtn, okBtn;
         public Texture helpText;
		 private Texture mission1BG, startBtn, instructionBG, nextDisBtn;
		 private Texture backBtn, lockText, backText, startDisBtn;
		 private Texture musicOnText, musicOffText, soundFxOnText, soundFxOffText;
		 private Texture texTryme, MoreApps;
		 private Texture texShare;
		 public GUISkin mySkin;
		/// <summary>
		/// Holds five slots, all null until assigned.
		/// </summary>
		private Texture[] MissionsThumbs = new Texture[5];

	   	 //MENU CONTROL
		 private int scrollVal =0;
		 private int mainDialogX, mainDialogY, mainDialogWidth, mainDialogheight;
		 private int mainButtonX, mainButtonY, mainButtonWidth, mainButtonHeight;
		 private int helpImageX, helpImageY, helpImageWidth, helpImageHeight;
		 private int startButtonX, startButtonY, startButtonWidth, startButtonHeight;
		 private int arrowButtonX, arrowButtonY, arrowButtonWidth, arrowButtonHeight;
		
		 private float SW = Screen.width;
		 private float SH = Screen.height;
		
		private AudioSource[] allAudioSources;
		public GameObject musicOff;
		public AudioClip btn_click;
		public AudioClip Shutter_sound;
		
		/// <summary>
		/// A square with sides of 25.6% of the screen height, placed in the bottom-left corner.
		/// </summary>
		private Rect rectTryMe = new Rect(0, Screen.height - Screen.height * 0.256f, Screen.height * 0.256f, Screen.height * 0.256f);
		private bool istexTryMe = true;
		private Texture texTitle;
		private bool Splash = true;
		private bool SplashAnim;
		public Texture SplashBg, TapToStartBg;
		
		/// <summary>
		/// splashY is the splash image's vertical offset, starting at 0. Play_Anim and
		/// Moreapps_Anim are horizontal positions that Update moves toward about 38% of the screen
		/// width.
		/// </summary>
		float splashY;
		float Play_Anim;
		float Moreapps_Anim;
		bool Play_Anim_bool;
	    public virtual void Awake()
		{	
			// Only sources that exist when Awake runs are collected.
			allAudioSources = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
		}

    public virtual void Start()
    {
		// Invoke delays count scaled time, so a timeScale of 0 at this point would keep
		// Button_Anim from ever firing.
		Time.timeScale = 1;
		SplashAnim = false;
        isMainMenu = false;
		Play_Anim_bool = false;
		Moreapps_Anim = Screen.width;
		Play_Anim = -90;
		// Any stored value other than "False", including a missing key, which GetString returns as
		// an empty string, becomes "True", so sound defaults to on.
		if(PlayerPrefs.GetString("Sound Status") == "False")
		{
			PlayerPrefs.SetString("Sound Status", "False");
			PlayerPrefs.Save();
		}
		else
		{
			PlayerPrefs.SetString("Sound Status", "True");
			PlayerPrefs.Save();
		}
        LoadMyResources();
		//CHECK MAIN DIALOG WIDTH AND POSITION
        mainDialogWidth = Screen.width / 2	;
        mainDialogheight = Screen.height / 2;
        mainDialogX = Screen.width / 2 - mainDialogWidth / 2;
        mainDialogY = Screen.height - mainDialogheight;

        mainButtonWidth = (int)(mainDialogWidth / 2.5f) ;
        mainButtonHeight = mainButtonWidth / 2;

        mainButtonX = (int)(mainDialogX + mainDialogWidth / 2 - mainButtonWidth / 1.7f);
        mainButtonY = mainDialogY + mainButtonHeight /2;



		// For example, at 1280 wide the image is 984 px, and X is 640 − 984/1.7 ≈ 61.
		helpImageWidth = (int)(Screen.width/1.3f);
		helpImageHeight = (int)(Screen.height/1.3f);
		helpImageX = (int)(Screen.width/2- helpImageWidth/1.7f);
		helpImageY = (int)(Screen.height/2- helpImageHeight/1.8f);
		
		startButtonWidth = helpImageWidth /4;
		startButtonHeight =  helpImageHeight /7;
		startButtonX= helpImageX + helpImageWidth/2- startButtonWidth/2;
		startButtonY = (int)(helpImageY + helpImageHeight - startButtonHeight*1.2f);
 

		
 
		arrowButtonWidth = (int)(startButtonWidth /1.6f);
		arrowButtonHeight = (int)(helpImageHeight/1.5f);
        arrowButtonX = 0;
        arrowButtonY = helpImageY + helpImageHeight/2 - arrowButtonHeight/2;
	
	}

  
    // Update is called once per frame  
    public virtual void Update()
    {
		// At 100 per frame the splash is 2500 px up after 25 frames, and it stops there because
		// -2500 fails the > test. Speed depends on frame rate.
		if(SplashAnim)
			if(splashY > -2500 )
				splashY -= 100;
		// Each counter moves 9 px per frame until it is close to its target, then 1 px per frame.
		// Play_Anim rises from -90 past 35% of the width and stops past 38%. Moreapps_Anim falls
		// from the full width below 41% and stops below 38%.
		if(Play_Anim_bool)
		{
			if(Play_Anim <= Screen.width * 0.38f)
			{
				if(Play_Anim <= Screen.width * 0.35f)
				{
					Play_Anim += 9;
				}
				else
				{
					Play_Anim += 1;
				}
			}
			
			if(Moreapps_Anim >= Screen.width * 0.38f)
			{
				if(Moreapps_Anim >= Screen.width * 0.41f)
				{
					Moreapps_Anim -= 9;
				}
				else
				{
					Moreapps_Anim -= 1;
				}
			}
		}
    }
	
    public virtual void OnGUI()
    {
		GUI.skin = mySkin;
        if (!isQuit)
        {
			// OnGUI runs for each GUI event, so these lines run several times a frame. Each pass
			// restarts the splash slide and schedules another Button_Anim call.
			Splash = false;
			SplashAnim = true;
			Invoke("Button_Anim",1);
		
            if (isMainMenu && !isSettings)
            {

				
				// Escape on the main menu opens the quit dialog instead of leaving at once.
				if(Input.GetKeyDown(KeyCode.Escape))
				{
				isQuit = true;
				if(PlayerPrefs.GetString("Sound Status") == "True")
				GetComponent<AudioSource>().PlayOneShot(btn_click, 20);
				}
				
				
        	// The four buttons sit along the bottom at 4%, 28%, 52% and 76% across. They have no
        	// labels, so their look comes from custom styles 20–23 of mySkin. The skin needs at
        	// least 32 custom styles.
        	if (GUI.Button(new Rect(Screen.width * 0.04f, Screen.height * 0.85f, Screen.width * 0.2f, Screen.height * 0.095f),string.Empty,mySkin.customStyles[20]))
             {

				// The coroutine shows the loading indicator, then scene index 1 is requested.
				StartCoroutine(Load());
				Application.LoadLevel(1);
				if(PlayerPrefs.GetString("Sound Status") == "True")
				GetComponent<AudioSource>().PlayOneShot(btn_click, 20);
			}
				if (GUI.Button(new Rect(Screen.width * 0.28f, Screen.height * 0.85f, Screen.width * 0.2f, Screen.height * 0.095f),string.Empty,mySkin.customStyles[21]))
             {
				// Opens an external web page in the system browser.
				Application.OpenURL("https://play.google.com/store/apps/developer?id=Sample+Games+Studio");
				if(PlayerPrefs.GetString("Sound Status") == "True")
				GetComponent<AudioSource>().PlayOneShot(btn_click, 20);
			}				
			
			if (GUI.Button(new Rect(Screen.width * 0.52f, Screen.height * 0.85f, Screen.width * 0.2f, Screen.height * 0.095f),string.Empty,mySkin.customStyles[22]))
             {
				isSettings = true;
                isMainMenu = false;
				if(PlayerPrefs.GetString("Sound Status") == "True")
				GetComponent<AudioSource>().PlayOneShot(btn_click, 20);
			}
			
			
			   if (GUI.Button(new Rect(Screen.width * 0.76f, Screen.height * 0.85f, Screen.width * 0.2f, Screen.height * 0.095f),string.Empty,mySkin.customStyles[23]))
                {
                isMainMenuHelp = true;
                isMainMenu = false;
				if(PlayerPrefs.GetString("Sound Status") == "True")
				GetComponent<AudioSource>().PlayOneShot(btn_click, 20);
               
				}
			
		
            }
			
			// TapToStartBg is drawn full-screen over the sliding splash on every pass.
			if(SplashAnim)
			{
				Splash = false;
				GUI.DrawTexture(new Rect(0,  splashY, Screen.width, Screen.height), SplashBg);
				GUI.DrawTexture(new Rect(0,  0, Screen.width, Screen.height), TapToStartBg);
				
				GUI.Box(new Rect(Screen.width * 0.38f, Screen.height * 0.06f, Screen.width * 0.26f, Screen.height * 0.06f),string.Empty,mySkin.customStyles[0]);
				
				// The menu stays off while help shows.
				isMainMenu = !isMainMenuHelp;
			}

           


			//HELP MENU
			if(isMainMenuHelp)
			{
			// Covers the whole screen, and any key or mouse button press returns to the main menu.
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), helpText);


                if (Input.anyKeyDown)
                {
				isMainMenuHelp = false;
                    isMainMenu = true;
					if(PlayerPrefs.GetString("Sound Status") == "True")
					GetComponent<AudioSource>().PlayOneShot(btn_click, 20);
                }
			}


		//Setting Menu
		if(isSettings)
		{
			GUI.Box(new Rect(Screen.width * 0.32f, Screen.height * 0.1f, Screen.width * 0.38f, Screen.height * 0.76f),string.Empty,mySkin.customStyles[24]);
			
			   // A missing "Music On" key reads as an empty string, so the panel shows the button
			   // that turns music on.
			   string music = PlayerPrefs.GetString("Music On");
        if(music == "True")
        {
			
			 if (GUI.Button(new Rect( Screen.width * 0.39f, Screen.height * 0.48f, Screen.width*0.24f, Screen.height*0.09f ),string.Empty,mySkin.customStyles[25]))
				{
				PlayerPrefs.SetString("Music On", "False");
				// The musicOff object is active exactly while music is set off.
				musicOff.SetActive(true);
				if(PlayerPrefs.GetString("Sound Status") == "True")
				GetComponent<AudioSource>().PlayOneShot(btn_click, 20);
				}
        }
        else
        {
			
			 if (GUI.Button(new Rect( Screen.width * 0.39f, Screen.height * 0.48f, Screen.width*0.24f, Screen.height*0.09f ),string.Empty,mySkin.customStyles[26]))
                {
				PlayerPrefs.SetString("Music On", "True");
				musicOff.SetActive(false);
				if(PlayerPrefs.GetString("Sound Status") == "True")
				GetComponent<AudioSource>().PlayOneShot(btn_click, 20);
				}
        }
			
			// The sound button sits above the music button. Only this toggle changes which clicks
			// are heard.
			string sound = PlayerPrefs.GetString("Sound Status");
        if(sound == "True")
        {
			
			 if (GUI.Button(new Rect( Screen.width * 0.39f, Screen.height * 0.33f, Screen.width*0.24f, Screen.height*0.09f ),string.Empty,mySkin.customStyles[27]))
				{
				PlayerPrefs.SetString("Sound Status", "False");
				if(PlayerPrefs.GetString("Sound Status") == "True")
				GetComponent<AudioSource>().PlayOneShot(btn_click, 20);
				}
        }
        else
        {
			
			 if (GUI.Button(new Rect( Screen.width * 0.39f, Screen.height * 0.33f, Screen.width*0.24f, Screen.height*0.09f ),string.Empty,mySkin.customStyles[28]))
                {
				PlayerPrefs.SetString("Sound Status", "True");
				if(PlayerPrefs.GetString("Sound Status") == "True")
				GetComponent<AudioSource>().PlayOneShot(btn_click, 20);
				}
        }
			
		// Returns to the main menu and also clears isQuit.
		if (GUI.Button(new Rect(Screen.width * 0.39f, Screen.height * 0.63f, Screen.width*0.24f, Screen.height*0.09f ),string.Empty,mySkin.customStyles[7]))
                {
				
				isSettings = false;
                isMainMenu = true;
				isQuit = false;
				if(PlayerPrefs.GetString("Sound Status") == "True")
				GetComponent<AudioSource>().PlayOneShot(btn_click, 20);
				}
		
		}


 

		}
		
		else
		{
			 // This is the quit dialog, shown while isQuit is true. Application.Quit has no effect
			 // in the editor.
			 GUI.Box(new Rect(Screen.width * 0.32f, Screen.height * 0.1f, Screen.width * 0.38f, Screen.height * 0.76f),string.Empty,mySkin.customStyles[29]);
			
			 if (GUI.Button(new Rect(Screen.width * 0.39f, Screen.height * 0.34f, Screen.width*0.22f, Screen.height*0.08f ),string.Empty,mySkin.customStyles[30]))
                {
                Application.Quit();
				if(PlayerPrefs.GetString("Sound Status") == "True")
				GetComponent<AudioSource>().PlayOneShot(btn_click, 20);
                }
			
			 if (GUI.Button(new Rect(Screen.width * 0.39f, Screen.height * 0.49f, Screen.width*0.22f, Screen.height*0.08f ),string.Empty,mySkin.customStyles[31]))
                {
                // Clearing isQuit sends the next OnGUI pass back to the menu.
                isQuit = false;
				if(PlayerPrefs.GetString("Sound Status") == "True")
				GetComponent<AudioSource>().PlayOneShot(btn_click, 20);
                }
			
			}
			

    }
	
	
	
	 public virtual void LoadMyResources()
	{
    }
	
	 public virtual void Button_Anim ()
 	{
 		// Update starts moving Play_Anim and Moreapps_Anim once this is set.
 		Play_Anim_bool = true;
 	}
	public virtual IEnumerator Load()
	{
		
		// Shows the large Android activity indicator. The zero-second wait ends the coroutine on a
		// later frame.
		Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
        Handheld.StartActivityIndicator();
        yield return new WaitForSeconds(0.0f);
		
	}

}
