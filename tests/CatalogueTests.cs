/*
 * Drives the catalogue scene that Program builds through whole user flows and checks the scene
 * tree, the stored filters and the catalogue file it leaves behind. The constructor copies the
 * build's Assets into a temporary folder, makes that folder the working directory, builds the
 * scene and runs one frame, and Dispose restores the directory and deletes the copy. Each test
 * then edits files in the copy, sends click lines through Program.Step and reads the results back
 * with GameObject.Find, which only sees active objects. PlayerPrefs and the engine's root list are
 * static, so one test's clicks and filters can reach the next unless the scene's start-up resets
 * them.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's world is one static world, so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test runs the example's scene from a fresh copy of Assets as the working directory, and
// clicks as the example sends them.
public class CatalogueTests : IDisposable
{
    /// <summary>
    /// A relative path, so it resolves inside the temporary copy, and tests that rewrite or delete
    /// it never touch the build's own file.
    /// </summary>
    const string Datas = "Assets/Resources/MicroMachines/DataBase/Datas.txt";
    /// <summary>
    /// The PlayerPrefs keys of the five filters, in the same order as the ButtonSelect clicks of
    /// SelectionButtonsStoreEachFilter.
    /// </summary>
    static readonly string[] Keys = { "colors", "toys", "wheels", "vehicles", "chassis" };
    readonly string previous = Directory.GetCurrentDirectory();
    /// <summary>
    /// Each test gets its own test-class instance and so its own fresh temporary folder.
    /// </summary>
    readonly string folder = Directory.CreateTempSubdirectory().FullName;
    Menu menu;

    public CatalogueTests()
    {
        // Keeps each file's path relative to the output folder, so the copy has the same
        // Assets/Resources layout that Resources.LoadAll reads.
        foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Assets"), "*", SearchOption.AllDirectories))
        {
            string copy = Path.Combine(folder, Path.GetRelativePath(AppContext.BaseDirectory, file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        // This has to happen before Load, because the scene's resources and the catalogue file are
        // read relative to the working directory.
        Directory.SetCurrentDirectory(folder);
        Load();
    }

    public void Dispose()
    {
        Directory.SetCurrentDirectory(previous);
        Directory.Delete(folder, true);
    }

    void Load()
    {
        menu = Program.BuildScene();
        // The first frame runs Start on every active behaviour; the start-up test relies on this
        // for the reset filters and the filled wheel list.
        Program.Frame();
    }

    /// <summary>
    /// The lines are sent in order, so each click sees the menus and filters that the earlier ones
    /// left behind.
    /// </summary>
    void Click(params string[] lines)
    {
        foreach (string line in lines)
        {
            Program.Step(menu, line);
        }
    }

    /// <summary>
    /// With activeOnly, a child is kept on its own active flag (activeSelf), not on its parents'
    /// state.
    /// </summary>
    static string[] Children(Transform parent, bool activeOnly = false)
    {
        return Enumerable.Range(0, parent.childCount).Select(parent.GetChild).Where(t => !activeOnly || t.gameObject.activeSelf).Select(t => t.name).ToArray();
    }

    static void AssertShown(string menuName)
    {
        // Passes only if exactly one child of Canvas is active and it has the given name.
        Assert.Equal(new[] { menuName }, Children(GameObject.Find("Canvas").transform, true));
    }

    static string TextOf(string name)
    {
        // Takes the first Text among the active object and its active descendants, the object
        // itself included.
        return GameObject.Find(name).transform.GetComponentInChildren<Text>().text;
    }

    static float Height(Transform transform)
    {
        return ((RectTransform)transform).sizeDelta.y;
    }

    [Fact]
    public void StartUpResetsFiltersFillsWheelsAndShowsOnlyTheMainMenu()
    {
        Assert.All(Keys, key => Assert.Equal("All", PlayerPrefs.GetString(key)));
        Transform wheels = GameObject.Find("Canvas").transform.Find("SelectionRoues").GetChild(0);
        // Wheel pictures come back in ordinal file-name order, and each button's picture must
        // carry the same name as the button.
        Assert.Equal(new[] { "Disc", "Spokes", "Star" }, Children(wheels));
        Assert.Equal(Children(wheels), wheels.gameObject.GetComponentsInChildren<RawImage>(true).Select(image => image.texture.name));
        AssertShown("MenuCollection");
    }

    [Fact]
    public void MenusOpenAndCloseAsTheButtonsSay()
    {
        Click("ButtonMicro");
        AssertShown("MenuMicromachines");
        Click("ButtonSearchMicro false");
        AssertShown("MenuSearch");
        Assert.Equal(("Ajouter MicroMachines", "Ajouter"), (TextOf("Window"), TextOf("ButtonSearch")));
        Click("ButtonSearchMicro true");
        Assert.Equal(("Rechercher MicroMachines", "Rechercher"), (TextOf("Window"), TextOf("ButtonSearch")));
        Click("ButtonSelection SelectionJouet");
        AssertShown("SelectionJouet");
        Click("ButtonBackSearch SelectionJouet");
        AssertShown("MenuSearch");
        // The second click has no argument, and it still returns to the search menu.
        Click("ButtonSelection SelectionRoues", "ButtonBackSearch");
        AssertShown("MenuSearch");
        Click("ButtonBack MenuSearch");
        AssertShown("MenuCollection");
    }

    [Fact]
    public void SelectionButtonsStoreEachFilter()
    {
        Click("ButtonSelectColors Green", "ButtonSelectToys Tiny", "ButtonSelectWheels Star", "ButtonSelectVehicles Bus", "ButtonSelectChassis Plastic");
        Assert.Equal(new[] { "Green", "Tiny", "Star", "Bus", "Plastic" }, Keys.Select(PlayerPrefs.GetString));
    }

    [Fact]
    public void SearchMenuPreviewsTheChosenFilters()
    {
        Click("ButtonMicro", "ButtonSearchMicro true");
        Image colour = GameObject.Find("ImageColor").GetComponent<Image>();
        RawImage wheel = GameObject.Find("RawImageWheels").GetComponent<RawImage>();
        // Before any choice, the colour preview is white, the wheel preview has no texture, and
        // both show the text "All".
        Assert.Equal((Color.white, "All", null, "All"), (colour.color, TextOf("ImageColor"), wheel.texture, TextOf("RawImageWheels")));
        Click("ButtonSelection SelectionCouleur", "ButtonSelectColors Red", "ButtonSelectToys Tiny", "ButtonSelectWheels Star",
            "ButtonSelectVehicles Bus", "ButtonSelectChassis Metal", "ButtonBackSearch SelectionCouleur");
        // Once a colour and a wheel are chosen, the previews show them and their captions empty,
        // while the toy, vehicle and chassis texts show the chosen names.
        Assert.Equal((Color.red, "", "Star", ""), (colour.color, TextOf("ImageColor"), wheel.texture.name, TextOf("RawImageWheels")));
        Assert.Equal(new[] { "Tiny", "Bus", "Metal" }, new[] { "TextToy", "TextVehicle", "TextChassis" }.Select(TextOf));
        Click("ButtonSelection SelectionCouleur", "ButtonSelectColors All", "ButtonBackSearch SelectionCouleur");
        Assert.Equal((Color.white, "All"), (colour.color, TextOf("ImageColor")));
    }

    [Fact]
    public void SearchShowsOneButtonPerMatchingLineWithAPicture()
    {
        // This added line has a seventh field and a picture of its own, yet the expected buttons
        // still stop at id 4, so the line must not be listed.
        File.AppendAllText(Datas, "006 Red Classic Spokes Sport Metal Extra\n");
        File.WriteAllText("Assets/Resources/MicroMachines/DataBase/006.png", "");
        Click("ButtonMicro", "ButtonSearchMicro true", "ButtonSearchResults");
        Transform content = GameObject.Find("ContentMM").transform;
        // Result buttons are named after the cloned prefab, then a space and the line's id without
        // its zero padding.
        Assert.Equal(Enumerable.Range(1, 4).Select(id => "ButtonMicroInfo(Clone) " + id), Children(content));
        Assert.Equal(new[] { "001", "002", "003", "004" }, content.gameObject.GetComponentsInChildren<RawImage>().Select(image => image.texture.name));
        AssertShown("ResultsSearch");
    }

    // Without the catalogue file the error is logged, the search shows no result and nothing is added.
    [Fact]
    public void MissingCatalogueIsLoggedAndNeitherSearchNorAddFails()
    {
        File.Delete(Datas);
        TextWriter console = Console.Error;
        StringWriter errors = new StringWriter();
        Console.SetError(errors);
        try
        {
            Click("ButtonMicro", "ButtonSearchMicro false", "ButtonSearchResults", "ButtonSearchMicro true", "ButtonSearchResults");
        }
        finally
        {
            Console.SetError(console);
        }
        // Both the add and the search log once each; line endings are normalised so the check
        // holds on every platform.
        Assert.Equal("Datas.txt not found !\nDatas.txt not found !\n", errors.ToString().Replace(Environment.NewLine, "\n"));
        AssertShown("ResultsSearch");
        Assert.Empty(Children(GameObject.Find("ContentMM").transform));
    }

    [Fact]
    public void AddAppendsTheChosenFiltersWithTheNextId()
    {
        Click("ButtonMicro", "ButtonSearchMicro false", "ButtonSelectColors Blue", "ButtonSelectWheels Disc", "ButtonSearchResults", "ButtonSearchResults");
        // The copied catalogue has five lines, so the two adds get ids 006 and 007, and the
        // filters left unchosen are written as "All".
        Assert.Equal(new[] { "006 Blue All Disc All All", "007 Blue All Disc All All" }, File.ReadAllLines(Datas).Skip(5));
    }

    [Fact]
    public void ResultButtonOpensTheCarsCardAndReturnClosesIt()
    {
        Click("ButtonMicro", "ButtonSearchMicro true", "ButtonSearchResults", "ButtonMicroInfo ButtonMicroInfo(Clone) 3");
        Transform card = GameObject.Find("MicroInfo(Clone)").transform;
        // The card holds a picture whose child carries a text, then the toy name, then the id; the
        // colour text is expected to be empty here.
        Assert.Equal(new[] { "", "Tiny", "ID: 3" }, new[] { card.GetChild(0).GetChild(0), card.GetChild(1), card.GetChild(2) }.Select(t => t.GetComponent<Text>().text));
        Assert.Equal("003", card.GetChild(0).GetComponent<RawImage>().texture.name);
        Click("ButtonReturnInfo");
        // After the return click, no active object with the card's name remains.
        Assert.Null(GameObject.Find("MicroInfo(Clone)"));
    }

    [Fact]
    public void CatalogueLineSplitsColoursAndPrintsEveryField()
    {
        // Colours are split on '-', and a field without one gives a single colour.
        Assert.Equal(new[] { "Red", "Blue" }, new MicroMachine(1, "Red-Blue", "Classic", "Star", "Sport", "Metal", null).GetColors());
        Assert.Equal(new[] { "Red" }, new MicroMachine(1, "Red", "Classic", "Star", "Sport", "Metal", null).GetColors());
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            new MicroMachine(7, "Red", "Classic", "Star", "Sport", "Metal", new Texture { name = "007" }).PrintInfo();
        }
        finally
        {
            Console.SetOut(console);
        }
        // Fields are separated by "\n" on every platform, and only the end uses
        // Environment.NewLine, as a single WriteLine of the whole text would produce.
        Assert.Equal("ID: 7\nColor: Red\nToy: Classic\nWheels: Star\nVehicle: Sport\nChassis: Metal\nName Picture: 007" + Environment.NewLine, output.ToString());
    }

    [Fact]
    public void ExitQuitsTheProgram()
    {
        bool quit = false;
        Action onQuit = () => quit = true;
        Application.quitting += onQuit;
        Click("ButtonExit");
        // The handler is removed so that later quits do not call into this test's closure.
        Application.quitting -= onQuit;
        Assert.True(quit);
    }

    // Colour must match the whole field and "Others" is no wildcard for it, while it lets any toy,
    // vehicle and chassis pass; ids are those of the lines with a picture.
    [Theory]
    [InlineData("ButtonSelectColors Red", "1")]
    [InlineData("ButtonSelectColors Others", "")]
    [InlineData("ButtonSelectToys Tiny", "3")]
    [InlineData("ButtonSelectWheels Star", "2")]
    [InlineData("ButtonSelectVehicles Sport", "1 4")]
    [InlineData("ButtonSelectChassis Plastic", "2 4")]
    [InlineData("ButtonSelectToys Others;ButtonSelectVehicles Others;ButtonSelectChassis Others", "1 2 3 4")]
    public void SearchKeepsTheLinesThatMatchEveryFilter(string choices, string ids)
    {
        // Several clicks are joined with ';' so that one InlineData can carry them; the filters
        // are chosen before the menus are opened.
        Click(choices.Split(';'));
        Click("ButtonMicro", "ButtonSearchMicro true", "ButtonSearchResults");
        // Keeps the id part of names such as "ButtonMicroInfo(Clone) 4" and joins the ids with
        // spaces.
        Assert.Equal(ids, string.Join(" ", Children(GameObject.Find("ContentMM").transform).Select(name => name.Split(' ')[1])));
    }

    [Theory]
    [InlineData(6, "007")]
    [InlineData(41, "042")]
    [InlineData(122, "123")]
    public void AddedIdIsPaddedToThreeDigits(int lines, string id)
    {
        // The catalogue is replaced with the given number of lines, and the new id is that count
        // plus one, padded to three digits: 6 gives "007", 122 gives "123".
        File.WriteAllLines(Datas, Enumerable.Repeat("x", lines));
        Click("ButtonMicro", "ButtonSearchMicro false", "ButtonSearchResults");
        Assert.Equal(id + " All All All All All", File.ReadAllLines(Datas).Last());
    }

    // Three wheels a line with two cells beside the pictures, 210 a line past the fifth.
    [Theory]
    [InlineData(13, 1050)]
    [InlineData(14, 1260)]
    public void WheelListGrowsPastFiveLines(int pictures, float height)
    {
        // The copy already holds three wheels, so writing W4 to W13 gives 13 pictures; 13 plus 2
        // cells is 15 cells, or 5 lines of 210, which is 1050; 14 pictures give 16 cells, 6 lines
        // and 1260.
        for (int i = 4; i <= pictures; i++)
        {
            File.WriteAllText("Assets/Resources/MicroMachines/Wheels/W" + i + ".png", "");
        }
        // The scene is built again so that the wheel list is filled from the new pictures.
        Load();
        Assert.Equal(height, Height(GameObject.Find("Canvas").transform.Find("SelectionRoues").GetChild(0)));
    }

    // Two results a line, 210 a line past the third.
    [Theory]
    [InlineData(6, 630)]
    [InlineData(7, 840)]
    public void ResultsGrowPastThreeLines(int results, float height)
    {
        // Four lines already give results, so adding ids 6 and 7 makes 6 results, 3 lines and 630
        // in height; adding ids 6 to 8 makes 7 results, 4 lines and 840.
        for (int id = 6; id < results + 2; id++)
        {
            File.AppendAllText(Datas, "00" + id + " Red Classic Spokes Sport Metal\n");
            File.WriteAllText("Assets/Resources/MicroMachines/DataBase/00" + id + ".png", "");
        }
        Click("ButtonMicro", "ButtonSearchMicro true", "ButtonSearchResults");
        Assert.Equal(height, Height(GameObject.Find("ContentMM").transform));
    }
}
