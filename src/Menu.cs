using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives menu navigation and stores each filter choice in PlayerPrefs, which is the shared state
/// read by DataBase and SearchMicro.
/// </summary>
public class Menu : MonoBehaviour {

    //Variable to get and store all information
    //We get all sub-menu of them to disable them or to enable and get information for MicroMachine
    GameObject menuGnrl, menuMicro, menuSearchMicro, menuWheels, menuResult, windowInfo;
    //Dictionnary to stock all menu, to disable them (begin of the game only) before enable our main menu
    Dictionary<string, GameObject> dico;
    //Boolean to verified if we search MicroMachine or add MicroMachine (if add is false, we search)
    bool add = false;
    //Height of the results content before the first search, the scrollbar resize starts from it
    float heightResult = -1;
    // Use this for initialization
    void Start () {
        // GameObject.Find only returns active objects, so every menu must be active in the scene
        // when Start runs. They are all hidden right after.
        dico = new Dictionary<string, GameObject>();
        //Add all menu in dicionaries with theyr name and GameObject attach
        dico.Add("menuGnrl", GameObject.Find("MenuCollection"));
        dico.Add("menuMM", GameObject.Find("MenuMicromachines"));
        dico.Add("menuSearch", GameObject.Find("MenuSearch"));
        dico.Add("menuColor", GameObject.Find("SelectionCouleur"));
        dico.Add("menuToy", GameObject.Find("SelectionJouet"));
        dico.Add("menuWheels", GameObject.Find("SelectionRoues"));
        dico.Add("menuVehicle", GameObject.Find("SelectionVehicule"));
        dico.Add("menuChassis", GameObject.Find("SelectionChassis"));
        dico.Add("menuResult", GameObject.Find("ResultsSearch"));

        //disable all menu
        foreach (GameObject menu in dico.Values)
        {
            // A menu that was not found leaves a null entry, which throws here.
            menu.SetActive(false);
        }
        //enable our principal menu
        dico.TryGetValue("menuGnrl", out menuGnrl);
        menuGnrl.SetActive(true);
        //getting and storing some menu for specific function
        dico.TryGetValue("menuMM", out menuMicro);
        dico.TryGetValue("menuSearch", out menuSearchMicro);
        dico.TryGetValue("menuWheels", out menuWheels);
        dico.TryGetValue("menuResult", out menuResult);
    }

    // NOT USED
    void Update () {
		
	}

    //Method for the button Back, it enable the principal menu and disable the menu select in gameobject in param
    public void ButtonBack(GameObject close)
    {
        //Close
        close.SetActive(false);
        //And re-enable principal menu
        menuGnrl.SetActive(true);
    }

    //Method on the button in principal menu, for enable the MicroMachine's menu
    public void ButtonMicro()
    {
        //disable principal menu
        menuGnrl.SetActive(false);
        //Enable submenu of Micromachine
        menuMicro.SetActive(true);
    }

    //Method for the button in MicroMachines' Menu, enable the menu SearchMicroMachines
    public void ButtonSearchMicro(bool search)
    {
        //disable MicroMachines' Menu
        menuMicro.SetActive(false);
        //if add = true, else search
        add = !search;
        //Enable search micro menu
        menuSearchMicro.SetActive(true);
        //if add = true, We init the menu for add micromachine else we init it for search
        if (add)
        {
            // The first child of "Window" is taken as the title Text. These labels switch the same
            // menu between add mode and search mode.
            menuSearchMicro.transform.Find("Window").GetChild(0).GetComponent<Text>().text = "Ajouter MicroMachines";
            menuSearchMicro.transform.Find("ButtonSearch").GetComponentInChildren<Text>().text = "Ajouter";
        }
        else
        {
            menuSearchMicro.transform.Find("Window").GetChild(0).GetComponent<Text>().text = "Rechercher MicroMachines";
            menuSearchMicro.transform.Find("ButtonSearch").GetComponentInChildren<Text>().text = "Rechercher";
        }
    }

    //Method for the button in the menu MicroSearchMenu, we launch the menu of selection (by a GameObject in param)
    public void ButtonSelection(GameObject typeSelection)
    {
        //disable the MicroMachines Menu
        menuSearchMicro.SetActive(false);

        //Enable the submenu (select in the button)
        typeSelection.SetActive(true);
    }

    //Method for the button back in the menu Wheels, there are no specific searchMenu for Wheels
    public void ButtonBackSearch()
    {
        //Disable the menu wheel
        GameObject.Find("Canvas").GetComponent<Menu>().menuWheels.SetActive(false);
        //Find the SearchMenu
        GameObject sm = GameObject.Find("Canvas").GetComponent<Menu>().menuSearchMicro;
        //Enable it
        sm.SetActive(true);
        // This goes through the Menu on "Canvas" rather than its own fields, so it works whichever
        // Menu instance the button calls. Clearing reload makes SearchMicro refresh its preview on
        // its next Update.
        sm.GetComponent<SearchMicro>().reload = false;
    }

    //Method for the button back for all selection menu
    public void ButtonBackSearch(GameObject close)
    {
        //disable the menu selection
        close.SetActive(false);

        //enable the search menu for search MicroMachines
        menuSearchMicro.SetActive(true);
        //a variable reload in the script SearchMicro for reload informations of the search here
        menuSearchMicro.GetComponent<SearchMicro>().reload = false;
    }

    //Method for the selection of Color in the MenuColors, in param we get the name of the color selected by the player
    public void ButtonSelectColors(string color)
    {
        //We delete the old PlayerPref color
        PlayerPrefs.DeleteKey("colors");
        //We save the new Playerpref color
        PlayerPrefs.SetString("colors", color);
    }

    //The same method for all the selection menu
    public void ButtonSelectToys(string toy)
    {
        // Each Select method overwrites one filter key. The key names must match those read by
        // DataBase.GoodInformation, SearchMicro and Awake.
        PlayerPrefs.DeleteKey("toys");
        PlayerPrefs.SetString("toys", toy);
    }

    //there are an Gameobject in param, because the selection is an button with an image
    //we get the image here and get the name for the PlayerPref wheels
    public void ButtonSelectWheels(GameObject wheel)
    {
        PlayerPrefs.DeleteKey("wheels");
        // The wheel filter is the button's GameObject name, which GetWheelPicturesInFolder sets to
        // the texture name, so it can match texture names in the catalogue and in SearchMicro.
        PlayerPrefs.SetString("wheels", wheel.name);
    }

    public void ButtonSelectVehicles(string vehicle)
    {
        PlayerPrefs.DeleteKey("vehicles");
        PlayerPrefs.SetString("vehicles", vehicle);
    }

    public void ButtonSelectChassis(string chassis)
    {
        PlayerPrefs.DeleteKey("chassis");
        PlayerPrefs.SetString("chassis", chassis);
    }

    //Method for init information and launch some method when the Player click on the button search
    //If he search MicroMachine
    public void ButtonSearchResults()
    {
        //verified if the player search micromachine
        if (!add)
        {
            //Show the menu result
            menuResult.SetActive(true);
            //Find where the results must be show, and store it
            RectTransform trf = menuResult.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<RectTransform>();
            if (heightResult < 0)
            {
                heightResult = trf.rect.height;
            }
            //We destroy all results on the menu Results (for start the search without any results in memory)
            foreach (MicroMachines m in menuResult.GetComponentsInChildren<MicroMachines>())
            {
                // Destroy is deferred to the end of the frame, so the button is disabled first to
                // leave it out of the count below.
                m.gameObject.SetActive(false);
                Destroy(m.gameObject);
            }
            //Then, we launch our search
            this.GetComponent<DataBase>().LaunchSearch();
            //Now we get the number of result show
            int nbrResult = menuResult.GetComponentsInChildren<MicroMachines>().Length;
            // Results are laid out two per line, rounded up. Beyond three lines, each extra line
            // adds 210; for example, 9 results give 5 lines and +420. The height is added to the
            // height the content had before the first search.
            int nbrLine = nbrResult / 2;
            //Scrollbar resize
            if (nbrResult % 2 != 0)
            {
                nbrLine++;
            }
            if (nbrLine > 3)
            {
                nbrLine -= 3;
                trf.sizeDelta = new Vector2((trf.rect.width), heightResult + 210 * nbrLine);
            }
            //disable the Search Micromachine Menu because we wouldn't use. There are another button on the result MicroMachines for back here
            menuSearchMicro.SetActive(false);
        }
        //the player want to add a MicroMachine
        else
        {
            //We storing all information get on other menu
            string[] content = new string[5];
            // This order must match the file's field order after the id: colour, toy, wheels,
            // vehicle, chassis.
            content[0] = PlayerPrefs.GetString("colors");
            content[1] = PlayerPrefs.GetString("toys");
            content[2] = PlayerPrefs.GetString("wheels");
            content[3] = PlayerPrefs.GetString("vehicles");
            content[4] = PlayerPrefs.GetString("chassis");
            // Whatever is currently selected is appended, including "All" when nothing was picked.
            this.GetComponent<DataBase>().SetMicroMachinesInDataFiles(content);
        }


    }

    //Method for get and show the information of a specific MicroMachine, call in the button placed in the script MicroMachines
    public void ButtonMicroInfo(GameObject button)
    {
        //Get the MicroMachine with the info variable in the script MicroMachines back
        MicroMachine micro = button.GetComponent<MicroMachines>().micro;
        //Get the transform of the Canvas
        Transform trf = GameObject.Find("Canvas").transform;
        //Create a windows
        windowInfo = Instantiate(Resources.Load("MicroMachines/MicroInfo", typeof(GameObject)), trf.position, Quaternion.identity) as GameObject;
        //Replace it in the Canvas
        windowInfo.transform.SetParent(trf);
        // The window is placed 40 units below the canvas position in world space and then scaled
        // to 0.3.
        windowInfo.transform.SetPositionAndRotation(trf.position + Vector3.up * -40f, Quaternion.identity);
        windowInfo.transform.localScale = Vector3.one * 0.3f;
        //Show the toy and the id in the window where we see all information on the micromachine
        windowInfo.transform.GetChild(1).GetComponent<Text>().text = micro.GetToy();
        // This relies on the child order of the MicroInfo prefab: 0 is the picture with a text
        // child, 1 is the toy and 2 is the id.
        windowInfo.transform.GetChild(2).GetComponent<Text>().text = "ID: " + micro.GetID();
        //If the image is found, we remove the text not found
        if (micro.GetView() != null)
        {
            windowInfo.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = string.Empty;
        }
        windowInfo.transform.GetChild(0).GetComponent<RawImage>().texture = micro.GetView();
    }

    //Destroy the window info Micromachines
    public void ButtonReturnInfo()
    {
        // Only the latest window is referenced, so a window opened before another one is not
        // destroyed here.
        if(windowInfo != null)
        {
            Destroy(windowInfo);
        }
    }

    //Close the application
    public void ButtonExit()
    {
        Application.Quit();
    }

}
