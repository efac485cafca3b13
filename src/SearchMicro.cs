using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SearchMicro : MonoBehaviour {

    //Dictionary that contains all color
    Dictionary<string, Color> dicoColors;
    //Get all picture Wheels of the Texture array in the DataBase Class
    Texture[] picWheels;
    //Get each Image and TExt for show color, toy, wheels, vehicule and chassis
    Image colorImg;
    Text toyText, typeText, chassisText;
    RawImage wheelImg;
    //verified if the search menu is load, If not I load all information in the search menu get by the playerPref information get in the selection menu 
    public bool reload;

	// Use this for initialization
	void Start () {
        dicoColors = new Dictionary<string, Color>();
        picWheels = GameObject.Find("Canvas").GetComponent<DataBase>().picturesWheels;
        //Color storage
        dicoColors.Add("Red", Color.red);
        // The keys must equal the colour values stored in the "colors" preference. The HSV values
        // give the swatch; the greens share hue 0.33 and differ only by brightness.
        dicoColors.Add("Orange", Color.HSVToRGB(0.10f, 1f, 1f));
        dicoColors.Add("Yellow", Color.yellow);
        dicoColors.Add("Greenlight", Color.HSVToRGB(0.33f,1f,1f));
        dicoColors.Add("Green", Color.HSVToRGB(0.33f, 1f, 0.63f));
        dicoColors.Add("Greendark", Color.HSVToRGB(0.33f, 1f, 0.33f));
        dicoColors.Add("Cyan", Color.HSVToRGB(0.43f, 1f, 1f));
        dicoColors.Add("Bluelight", Color.HSVToRGB(0.48f, 1f, 1f));
        dicoColors.Add("Blue", Color.HSVToRGB(0.57f, 1f, 1f));
        dicoColors.Add("Bluedark", Color.HSVToRGB(0.65f, 1f, 0.6f));
        dicoColors.Add("Purple", Color.HSVToRGB(0.76f, 1f, 1f));
        dicoColors.Add("Pink", Color.HSVToRGB(0.85f, 1f, 1f));
        dicoColors.Add("Black", Color.black);
        dicoColors.Add("Greydark", Color.HSVToRGB(0f, 0f, 0.33f));
        dicoColors.Add("Greylight", Color.HSVToRGB(0f, 0f, 0.7f));
        dicoColors.Add("White", Color.white);
        dicoColors.Add("Beige", Color.HSVToRGB(0.13f, 0.47f, 1f));
        dicoColors.Add("Brown", Color.HSVToRGB(0.14f,1f,0.51f));

        //Stock all image and text we want setup around the script
        colorImg = GameObject.Find("ImageColor").GetComponent<Image>();
        toyText = GameObject.Find("TextToy").GetComponent<Text>();
        wheelImg = GameObject.Find("RawImageWheels").GetComponent<RawImage>();
        typeText = GameObject.Find("TextVehicle").GetComponent<Text>();
        chassisText = GameObject.Find("TextChassis").GetComponent<Text>();
    }
	
	// Update is called once per frame
	void Update () {
        // The preview is refreshed once each time reload is cleared, not every frame.
        if (!reload)
        {
            //All information updated acording the PlayerPrefs selected by the player
            WhatColor();
            WhatToy();
            WhatWheels();
            WhatVehicle();
            WhatChassis();
            reload = true;
        }
	}


    //Color show in the box
    private void WhatColor()
    {
        //Get the name of the color in PlayerPrefs
        string name = PlayerPrefs.GetString("colors");
        //we delete the text that can shows "All"
        colorImg.transform.GetChild(0).GetComponent<Text>().text = string.Empty;
        //For all color in the dicionnary, we search in it
        foreach (string s in dicoColors.Keys)
        {
            //if it's equal to the color selected by the player, we get it and assign it to the ImageColor in the search menu
            if(name == s)
            {
                // A colour that is neither listed nor "All", such as a two-colour value, leaves
                // the previous swatch with an empty label.
                Color color;
                dicoColors.TryGetValue(s, out color);
                colorImg.color = color;
                return;
            }
        }
        if(name == "All")
        {
            //if the name of the color = 'All', The picture is white and we show a text "All" in this box
            colorImg.transform.GetChild(0).GetComponent<Text>().text = "All";
            colorImg.color = Color.white;
        }
    }

    //the same for toy
    private void WhatToy()
    {
        toyText.text = PlayerPrefs.GetString("toys");
    }

    private void WhatWheels()
    {
        string namePicWheel = PlayerPrefs.GetString("wheels");
        bool searchWheelPicture = false;
        // picWheels is the array DataBase fills in Awake, which runs before this Start.
        foreach(Texture tx in picWheels)
        {
            if(namePicWheel == tx.name)
            {
                searchWheelPicture = true;
                wheelImg.texture = tx;
                break;
            }
        }
        if (!searchWheelPicture)
        {
            // Without a matching texture, the stored name, such as "All" or "Others", is shown as
            // text instead.
            wheelImg.transform.GetChild(0).GetComponent<Text>().text = namePicWheel;
            wheelImg.texture = null;
        }
        else
        {
            wheelImg.transform.GetChild(0).GetComponent<Text>().text = string.Empty;
        }
    }

    private void WhatVehicle()
    {
        typeText.text = PlayerPrefs.GetString("vehicles");
    }

    private void WhatChassis()
    {
        chassisText.text = PlayerPrefs.GetString("chassis");
    }
}
