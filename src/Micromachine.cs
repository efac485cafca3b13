using UnityEngine;

/// <summary>
/// Plain data holder for one catalogue line. The no-argument constructor leaves the id at -1 and
/// every text and texture field null.
/// </summary>
[System.Serializable]
public class MicroMachine
{
    //All variable of our MicroMachine
    private int _id;
    private string _color;
    private string _toy;
    private string _wheels;
    private string _vehicle;
    private string _chassis;
    private Texture _view;

    //Constructor if no argument is set
    public MicroMachine()
    {
        _id = -1;
        _color = null;
        _toy = null;
        _wheels = null;
        _vehicle = null;
        _chassis = null;
        _view = null;
    }

    //Constructor if all argument are set
    public MicroMachine(int id, string color,string toy, string wheels,  string vehicle, string chassis, Texture view)
    {
        _id = id;
        _color = color;
        _toy = toy;
        _wheels = wheels;
        _vehicle = vehicle;
        _chassis = chassis;
        _view = view;
    }

    //Get the Id of the microMachine
    public int GetID()
    {
        return _id; 
    }

    //Get all colors of MM. Return an array where we have all color (if MM have one color, the array will have one element. If MM have two colors, the array will have two element)
    public string[] GetColors()
    {
        // Colours are stored as one token joined by '-', so "Red-Blue" gives two elements and
        // "Red" gives one. A null colour throws here.
        return _color.Split('-');
    }

    //Get the toy
    public string GetToy()
    {
        return _toy;
    }

    //get the wheels
    public string GetWheels()
    {
        return _wheels;
    }

    //get vehicule
    public string GetVehicle()
    {
        return _vehicle;
    }

    //get the chassis
    public string GetChassis()
    {
        return _chassis;
    }

    //get the view of MM
    public Texture GetView()
    {
        return _view;
    }

    //Print all info of MM in our console
    public void PrintInfo()
    {
        // This reads _view.name, so it needs a texture. A MicroMachine built by the empty
        // constructor throws here.
        string stg = "ID: "+_id+"\nColor: "+_color+"\nToy: "+_toy+"\nWheels: "+_wheels+"\nVehicle: "+_vehicle+"\nChassis: "+_chassis+"\nName Picture: "+_view.name;
        Debug.Log(stg);
    }
}
