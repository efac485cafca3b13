using UnityEngine;
using UnityEngine.UI;

public class MicroMachines : MonoBehaviour {

    public MicroMachine micro;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    //get the Micromchine as parameter for get all infos with the pic for the MicroMachine
	public void GetInfo(MicroMachine microDB)
    {
        // This is called once per result button. It appends the id to the object name, such as
        // "ButtonMicroInfo(Clone) 42".
        micro = microDB;
        GetComponent<RawImage>().texture = micro.GetView();
        transform.name += " "+micro.GetID();
    }
}
