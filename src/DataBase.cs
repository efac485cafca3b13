using UnityEngine;
using System.Collections.Generic;
using System.IO;
using UnityEngine.UI;

public class DataBase : MonoBehaviour {

    //our list of the MicroMachine in our search
	private List<MicroMachine> database = null;
    public Texture[] picturesWheels;
    private int nbrElemInfo = 6; //nbr of information for create a MicroMachine (it permit put a verification between divers line of our file)
    public string[] filecontent; //get all line of MachinesDB.txt

    //Start our list and PlayerPref if they are not start
    void Awake()
    {
        database = new List<MicroMachine>();
        // Every stored preference is wiped at start, then each filter key is set to "All", so each
        // session begins with no filter chosen.
        PlayerPrefs.DeleteAll();
        //We have to reset our PlayerPrefs, because when we use PlayerPrefsEditor (thrid party tools), we add player2 with own preferences, and player1 us too when he launch the game
        //Without this, we have some bug, because there are two player pref with same name (like colors if the unity Editor hadn't been restart, there are close...)
        PlayerPrefs.SetString("colors", "All");
        PlayerPrefs.SetString("toys", "All");
        PlayerPrefs.SetString("wheels", "All");
        PlayerPrefs.SetString("vehicles", "All");
        PlayerPrefs.SetString("chassis", "All");
        // This runs from Awake so picturesWheels is filled before SearchMicro.Start reads it.
        GetWheelPicturesInFolder();
    }

    private void GetWheelPicturesInFolder()
    {
        RectTransform trf = GameObject.Find("ContentWheels").GetComponent<RectTransform>();
        Object obj = Resources.Load("MicroMachines/ButtonWheel", typeof(GameObject));
        // Counting starts at 2, so two extra cells are counted beside the loaded wheel buttons
        // when the line count is worked out.
        int nbrElem = 2;
        int nbrLine = 0;
        picturesWheels = Resources.LoadAll<Texture>("MicroMachines/Wheels");
        foreach (Texture wheel in picturesWheels)
        {
            nbrElem++;
            var bWheel = Instantiate(obj, Vector3.zero, Quaternion.identity) as GameObject;
            bWheel.name = wheel.name;
            bWheel.GetComponent<RawImage>().texture = wheel;
            bWheel.transform.SetParent(trf);
            bWheel.transform.localScale = Vector3.one;
        }
        // Three buttons per line, rounded up. For example, 10 textures give nbrElem 12 and 4
        // lines, while 14 textures give 16 and 6 lines.
        nbrLine = nbrElem / 3;
        if (nbrElem % 3 != 0)
        {
            nbrLine++;
        }
        // Only lines past the fifth grow the content, so 7 lines add 2 * 210 = 420 to the height.
        // The height is added to the current rect, so each call grows it further.
        if(nbrLine > 5)
        {
            nbrLine -= 5;
            trf.sizeDelta = new Vector2((trf.rect.width), (trf.rect.height) + 210 * nbrLine);
        }
    }

    //get all line in MachinesDB files
    private void GetMicroMachinesInDataFiles()
    {
        // This path is relative to the working directory, which is the project folder when run in
        // the Editor.
        var path = "Assets/Resources/MicroMachines/DataBase/Datas.txt";
        if (!File.Exists(path))
        {
            Debug.LogError("Datas.txt not found !");
            // Without the file the search finds nothing.
            filecontent = new string[0];
            return;
        }
        filecontent = File.ReadAllLines(path);
    }

    //Add line of our MicroMachine in our file data
    public void SetMicroMachinesInDataFiles(string[] content)
    {
        var path = "Assets/Resources/MicroMachines/DataBase/Datas.txt";
        if (!File.Exists(path))
        {
            Debug.LogError("Datas.txt not found !");
            return;
        }
        // The file is reread on every call so the id also counts lines appended earlier in this
        // session.
        filecontent = File.ReadAllLines(path);
        Debug.Log(filecontent.Length);
        //get the id to add in our file
        int id = filecontent.Length + 1;
        //if the length of the string is < 1000, we add 0 in the id string for maintain the structure of our file database
        string line = string.Empty;
        // The id is padded to three digits: 7 becomes "007", 42 becomes "042" and 123 stays "123".
        // From 1000 on, ids are four digits or more.
        if(id / 10 == 0)
        {
            line = "00"+id;
        }
        else if (id / 10 > 0 && id / 100 == 0)
        {
            line = "0"+id;
        }
        else
        {
            line = ""+id;
        }
        //concat all line of information with a space before
        for(int i = 0; i < content.Length; i++)
        {
            // Fields are joined by single spaces. A value containing a space would split into
            // extra fields and then fail the six-field check in LaunchSearch.
            line = line + " " + content[i];
        }
        //add a endl
        line = line + "\n";
        File.AppendAllText(path, line);
        Debug.Log("Ajout: "+line);
        
    }

    //Create a MicroMachine with our information from the database file
	private void CreateMicromachine(string[] infos, Object[] picMM)
    {
		// This throws FormatException if the first field is not an integer.
		int id = int.Parse(infos [0]);
		Texture _view;
        //Find the picture of our MicroMachien
        if((_view = StockPicture(infos[0], picMM)) == null)
        {
            //not result, return nothing
            return;
        }
        //Load the ButtonsMicroInfo Object in the folder Resources/MicroMachines
        Object obj = Resources.Load("MicroMachines/ButtonMicroInfo", typeof(GameObject));
        //Create button in window
        var bMicroInfo = Instantiate(obj, Vector3.zero, Quaternion.identity) as GameObject;
        //Create a MicroMachine with all information get in the file
        MicroMachine micro = new MicroMachine(id, infos[1],infos[2], infos[3], infos[4], infos[5], _view);
        //Find the content of our windows result
        Transform uiContent = GameObject.Find("ContentMM").transform;
        //Assign the MM in our button
        bMicroInfo.GetComponent<MicroMachines>().GetInfo(micro);
        //Place our button edit in our window
        bMicroInfo.transform.SetParent(uiContent);
        bMicroInfo.transform.localScale = Vector3.one;
        //add the MicroMachine in the database
        database.Add(micro);
    }

    /// <summary>
    /// Returns the first object whose name matches. It returns null if none matches, or if that
    /// object is not a Texture.
    /// </summary>
    private Texture StockPicture(string namePicture, Object[] picMM)
    {
        for(int i = 0; i < picMM.Length; i++)
        {
            if (picMM[i].name == namePicture)
            {
                return picMM[i] as Texture;
            }
        }
        return null;
    }

    //Not used
    void Update()
    {
    }

    //Search on our file database
    //Use in the class Menu
    public void LaunchSearch()
    {
        //First, get all MicroMachine on our file database
        GetMicroMachinesInDataFiles();

        //For all line in our file, we read it if we have the same parameter as our player kept.
        for (int i = 0; i < filecontent.Length; i++)
        {
            //We get all part of our line
            string[] info = filecontent[i].Split(' ');
            //If the length of our part isn't egal to nbrElemInfo variables, we go to the next line. If we have a line with a bad format (or a endl), we ignore it
            if (nbrElemInfo != info.Length)
            {
                // Split uses single spaces, so doubled spaces yield empty fields and change the
                // count.
                continue;
            }
            else
            {
                //If the line have the correct format and the good information with player preferences, we get our micromachine here
                //Else, we ignore it
                if (GoodInformation(info))
                {
                    // All assets of the folder are loaded again for every matching line.
                    CreateMicromachine(info, Resources.LoadAll("MicroMachines/DataBase"));
                }
            }
        }
    }

    //return true if the line of MachineDB possess the information that the players have selected if not, return false
    //(str0 like id are not use because not use for search)
    private bool GoodInformation(string[] infos)
    {
        // Colour needs the whole field to match, so "Red" does not match "Red-Blue". Unlike the
        // other filters, "Others" is not accepted as a wildcard here.
        if(PlayerPrefs.GetString("colors") != infos[1] && PlayerPrefs.GetString("colors") != "All")
        {
            return false;
        }
        // For this and the following filters, "All" and "Others" both let any value pass.
        if (PlayerPrefs.GetString("toys") != infos[2] && PlayerPrefs.GetString("toys") != "All" && PlayerPrefs.GetString("toys") != "Others")
        {
            return false;
        }
        if (PlayerPrefs.GetString("wheels") != infos[3] && PlayerPrefs.GetString("wheels") != "All" && PlayerPrefs.GetString("wheels") != "Others")
        {
            return false;
        }
        if (PlayerPrefs.GetString("vehicles") != infos[4] && PlayerPrefs.GetString("vehicles") != "All" && PlayerPrefs.GetString("vehicles") != "Others")
        {
            return false;
        }
        if (PlayerPrefs.GetString("chassis") != infos[5] && PlayerPrefs.GetString("chassis") != "All" && PlayerPrefs.GetString("chassis") != "Others")
        {
            return false;
        }
        return true;
    }
}
