// The host's part, in place of Unity's scene file and player: the scene's objects, components and inspector
// references built in code, the typed lines `show`, `tap NAME`, `key escape` and `quit`, and the frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Galrerex;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the scene in code and connects it to the typed lines. Run turns each line into a tap, a
/// key or a quit and then lets frames run. Show prints the active part of the canvas as text.
/// </summary>
public class Scene
{
    /// <summary>
    /// There are three roots, and Root makes each of them inactive. The managers carry the game's
    /// manager components. The canvas holds every panel that Show, Find and Tap walk. Prefabs holds
    /// templates that stay inactive and outside the canvas, so they are never printed or tapped.
    /// </summary>
    public GameObject managers, canvas, prefabs;

    // Builds the scene inactive, then wakes it as Unity does on loading it, and runs until the start has ended.
    public static Scene Load()
    {
        Engine.Reset();
        Scene scene = new Scene();
        scene.Build();
        // Waking comes only after Build has set every reference. The managers wake before the
        // canvas, so their components are up before any panel component wakes.
        scene.managers.SetActive(true);
        scene.canvas.SetActive(true);
        // Lets frames run until the engine is idle, so the first Show prints the scene after its
        // start-up work rather than before it.
        Engine.RunUntilIdle();
        return scene;
    }

    /// <summary>
    /// Each explicit assignment to a component comes before its Fill, because Fill only fills
    /// fields that are still null. Steps that read a field Fill made must come after that Fill, as
    /// the last step does with gridInteraction.quationText.
    /// </summary>
    void Build()
    {
        managers = Root("Managers");
        canvas = Root("Canvas");
        prefabs = Root("Prefabs");
        UIManagerScript ui = managers.AddComponent<UIManagerScript>();
        AudioManager audio = managers.AddComponent<AudioManager>();
        managers.AddComponent<AudioSource>();
        managers.AddComponent<AudioSource>();
        audio.clips = new[] { "buttonpress", "swoosh", "puzzlecomplete_correct", "puzzlecomplete_incorrect" }.Select(Clip).ToArray();
        audio.menuLoop = Clip("menuloop");
        audio.inGameLoop = Clip("ingameloop");
        managers.AddComponent<PuzzleCategoryManager>();
        managers.AddComponent<GameManagerScript>();
        managers.AddComponent<_UI_XmlParser>();
        managers.AddComponent<_UI_GridGenerator>().cellPrefab = Prefab("MiniCell", typeof(Image));
        OrientationManager orientation = managers.AddComponent<OrientationManager>();
        MSP_FacebookShareScript facebook = managers.AddComponent<MSP_FacebookShareScript>();

        // the play area
        GameObject playArea = orientation.playArea = Panel("PlayArea");
        // Fill adds buttons for GridInteraction's click methods and objects for its empty fields.
        // The last step of Build reads quationText from this component.
        GridInteraction gridInteraction = Fill(playArea.AddComponent<GridInteraction>());
        playArea.AddComponent<HintScript>();
        // the header's script stays active on the managers while the play area hides; its buttons are in the play area
        HeaderPanelScript header = Fill(Child(managers, "GAMEPLAY_BACK").AddComponent<HeaderPanelScript>());
        GameObject headerButtons = Child(playArea, "Header");
        // Fill made the header's children under GAMEPLAY_BACK, outside the canvas, where Show and
        // Tap never look. Moving them into the play area's Header makes them visible and tappable,
        // and the component keeps its references. ToList copies the children first, since
        // re-parenting while looping over the transform would change the list being looped over.
        header.transform.Cast<Transform>().ToList().ForEach(button => button.SetParent(headerButtons.transform));
        GridGenerator gridGenerator = Child(playArea, "Grid").AddComponent<GridGenerator>();
        gridGenerator.grid = gridGenerator.gameObject.AddComponent<GridLayoutGroup>();
        ((RectTransform)gridGenerator.transform).sizeDelta = new Vector2(600, 600);
        gridGenerator.cellPrefab = Cell();
        Child(playArea, "Keyboard").AddComponent<InputKeyboard>().keyPrefab = Prefab("Key", typeof(Image), typeof(InputKeyboardKey));
        ButtonTo(playArea, "PrevClue", gridInteraction.PrevQuation);
        ButtonTo(playArea, "NextClue", gridInteraction.NextQuation);
        // The hint button gets no Fill, because Fill would add a child button named HintButton for
        // OnHintButtonClick. Instead the button's own click is wired to that method, so tapping
        // HintButton runs it directly.
        HintButtonUI hintButton = ButtonTo(playArea, "HintButton", null).AddComponent<HintButtonUI>();
        hintButton.GetComponent<Button>().onClick.AddListener(hintButton.OnHintButtonClick);

        // the start-up panel: its buttons set the UI manager's properties, as a scene's buttons do
        ui.startUpPanel = Panel("StartUpPanel");
        // Advance adds a Label text and an AdvanceButtonFunctions component. My Puzzles and Store
        // swap the start-up panel out, while Settings leaves it open under the settings panel.
        Advance(ButtonTo(ui.startUpPanel, "MyPuzzles", () => { ui.IsEnableMyPuzzlePanel = true; ui.IsEnableStartUpPanel = false; }), "My Puzzles");
        Advance(ButtonTo(ui.startUpPanel, "Store", () => { ui.IsEnablePuzzleStorePanel = true; ui.IsEnableStartUpPanel = false; }), "Puzzle Store");
        Advance(ButtonTo(ui.startUpPanel, "Settings", () => ui.IsEnableSettingPanel = true), "Settings");
        AdvanceButtonFunctions newSeason = Advance(ButtonTo(ui.startUpPanel, "NewSeason", null), "Unlock with a season pass");
        newSeason.aname = "112";
        newSeason.youhaveSeasonObject = Text(newSeason.gameObject, "Owned", "Harbor Lights Season 2 is yours!");
        newSeason.youDontHaveSeasonObject = Text(newSeason.gameObject, "NotOwned", "New: Harbor Lights Season 2");

        // My Puzzles
        MyPuzzlePanelScript myPuzzles = Panel("MyPuzzlePanel").AddComponent<MyPuzzlePanelScript>();
        ui.MyPuzzlePanel = myPuzzles.gameObject;
        // These three fields are set before Fill(myPuzzles), which then leaves them alone. The
        // category headers live under prefabs, so they are templates, not shown texts.
        myPuzzles.myPuzzleSubCategoryItem = ItemPrefab<MyPuzzleItem>("TitleItem", typeof(Button));
        myPuzzles.blankGridCell = Prefab("BlankCell", typeof(Image));
        myPuzzles.myPuzzleCategories = new[] { "Drama", "Comedy", "Sci-Fi" }.Select(name => Text(prefabs, name + "Header", name)).ToArray();
        myPuzzles.dontHavePuzzle = Text(myPuzzles.gameObject, "DontHavePuzzle", "You have no puzzles yet: visit the store!");
        Fill(myPuzzles);
        // Given a prefab, Fill puts it into every empty GameObject field whose name ends in Item.
        // Here that field takes this SeasonItem template.
        MyPuzzleSeasonListPanel seasonList = Fill(Panel("PuzzleSeasonList").AddComponent<MyPuzzleSeasonListPanel>(), ItemPrefab<MyPuzzleSeasonListItem>("SeasonItem", typeof(Button)));
        ui.puzzleSeasonList = seasonList.gameObject;
        GameObject episodeItem = ItemPrefab<MyEpisodeListItem>("EpisodeItem");
        // A GridLayoutGroup on the item's puzzle grid makes Show print each episode's small grid
        // as rows of cells, since blank cells have no children.
        episodeItem.GetComponent<MyEpisodeListItem>().PuzzleGridObject.AddComponent<GridLayoutGroup>();
        MyPuzzleEpisodeListPanel episodeList = Fill(Panel("PuzzleEpisodeListPanel").AddComponent<MyPuzzleEpisodeListPanel>(), episodeItem);
        ui.puzzleEpisodeListPanel = episodeList.gameObject;
        ButtonTo(ui.puzzleEpisodeListPanel, "BySeason", () => ui.IsEnableBySeasonPanel = true);

        // the store
        PuzzleStorePanelScript store = Panel("PuzzleStorePanel").AddComponent<PuzzleStorePanelScript>();
        ui.puzzleStorePanel = store.gameObject;
        store.storeCategoryItem = new[] { "Drama", "Comedy", "Sci-Fi", "SeasonPass" }.Select(name => ButtonTo(store.gameObject, name, null)).ToArray();
        Fill(store);
        ui.puzzleStoreCategoryPanel = Fill(Panel("PuzzleStoreCategoryPanel").AddComponent<PuzzleStoreCategoryPanel>(), ItemPrefab<MyPuzzleItem>("StoreTitleItem", typeof(Button))).gameObject;
        ui.puzzleStoreSeasonListPanel = Fill(Panel("PuzzleStoreSeasonListPanel").AddComponent<PuzzleStoreSeasonPanel>(), ItemPrefab<StoreSeasonItem>("StoreSeasonItem")).gameObject;

        // the settings: switches set the audio manager's properties; the Facebook buttons call the plug-in
        ui.settingPanel = Panel("SettingPanel");
        ButtonTo(ui.settingPanel, "SoundSwitch", () => audio.IsSound = !audio.IsSound);
        ButtonTo(ui.settingPanel, "MusicSwitch", () => audio.IsMusic = !audio.IsMusic);
        ButtonTo(ui.settingPanel, "Close", () => ui.IsEnableSettingPanel = false);
        facebook.loginButton = ButtonTo(ui.settingPanel, "FacebookLogin", () => SPFacebook.instance.Login());
        facebook.changeAccountButton = ButtonTo(ui.settingPanel, "ChangeAccount", () => SPFacebook.instance.Login());
        facebook.changeAccountButton.SetActive(false);
        facebook.UserNameText = Text(ui.settingPanel, "UserName", "").GetComponent<Text>();
        ButtonTo(ui.settingPanel, "LikePage", facebook.LikePage);
        ButtonTo(ui.settingPanel, "CheckLike", facebook.CheckLike);
        ButtonTo(ui.settingPanel, "ShareScreenshot", facebook.PostNativeScreenshot);
        ButtonTo(ui.settingPanel, "PostMessage", facebook.PostMSG);

        // the pop-ups
        ui.bySeasonPanel = Fill(Panel("BySeasonPanel").AddComponent<BySeasonPanelScript>()).gameObject;
        ui.subscriptionPanel = Fill(Panel("SubscriptionPanel").AddComponent<SubscriptionPanel>());
        // Offer reads the panel's objects by field name. It must come after the Fill that created
        // them and the buttons it moves.
        Offer(ui.subscriptionPanel, "subscriptionObject", "subscriptionProductId", "com.geekwords.subscription", "SubscribeButton");
        Offer(ui.subscriptionPanel, "seasonPassesObject", "seasonPassesProductId", "com.geekwords.seasonpasses3", "BuySeasonPassesButton");
        ui.puzzleHintPanel = Fill(Panel("PuzzleHintPanel").AddComponent<HintPanelScript>()).gameObject;
        NextEpisodePanelScript nextEpisode = Panel("NextEpisodePanel").AddComponent<NextEpisodePanelScript>();
        ui.nextEpisodePanel = nextEpisode.gameObject;
        // Set before Fill, so the next-episode panel shares the play area's hint button instead of
        // getting a new object of its own.
        nextEpisode.hintButtonUI = hintButton;
        Fill(nextEpisode);
        ui.purchaseCompletePanel = Fill(Panel("PurchaseCompletePanel").AddComponent<PurchaseCompletePanelScript>()).gameObject;
        PurchasePassesCompletePanel passesComplete = Panel("PurchasePassesCompletePanel").AddComponent<PurchasePassesCompletePanel>();
        ui.purchasePassesCompletePanel = passesComplete.gameObject;
        Animator iconPass = Child(passesComplete.gameObject, "IconPassAnimation").AddComponent<Animator>();
        // TriggerEvent is the name of the AnimatioEventListener method added to this same object
        // below, so the animation's event reaches that listener.
        iconPass.loopTrigger = "Fly";
        iconPass.eventFunction = "TriggerEvent";
        Set(passesComplete, "iconPassAnimator", iconPass);
        Set(passesComplete, "animationEventListener", iconPass.gameObject.AddComponent<AnimatioEventListener>());
        // Read after Fill, which made this component on a child. Its one product id matches the
        // season-pass product offered above and pairs by index with the one icon.
        IAPUiPrefabs icons = (IAPUiPrefabs)Get(Fill(passesComplete), "iapIconSettings");
        icons.productIds = new[] { "com.geekwords.seasonpasses3" };
        icons.icons = new[] { new Sprite { name = "season_passes_icon" } };
        ui.purchaseWarningPanel = Fill(Panel("PurchaseWarningPanel").AddComponent<PurchaseWarningPanel>()).gameObject;
        ui.alertPanel = Panel("AlertPanel");
        ui.alertText = Text(ui.alertPanel, "Message", "").GetComponent<Text>();
        ui.alertYesButton = ButtonTo(ui.alertPanel, "Yes", null).GetComponent<Button>();
        ui.alertCloseButton = ButtonTo(ui.alertPanel, "Close", ui.CloseAlertPanel);
        ui.progressPanel = Panel("ProgressPanel");
        ObjectRotateInAxis spinner = Text(ui.progressPanel, "Spinner", "Loading...").AddComponent<ObjectRotateInAxis>();
        spinner.objectRotationAxis = Steering.zAxis;
        spinner.rotationSpeed = 180;
        // Made with Child, not Panel, so it stays active. Show leaves it out by name, while Find
        // and Tap still reach inside it.
        UiEffectsCanvasManager effects = Child(canvas, "UiEffects").AddComponent<UiEffectsCanvasManager>();
        effects.iconPass = Prefab("IconPass", typeof(Image));
        Fill(effects);
        facebook.quationText = gridInteraction.quationText;
    }

    // Carries out one typed line; null once the game has quit.
    public string Run(string line)
    {
        string output = string.Empty;
        if (line == "show")
        {
            return Show();
        }
        else if (line.StartsWith("tap "))
        {
            // Frames still run after a failed tap, and the text returned is then the not-found
            // message.
            output = Tap(line.Substring(4)) ? output : "no active object named " + line.Substring(4) + "\n";
        }
        else if (line == "key escape")
        {
            Engine.PressKey(KeyCode.Escape);
        }
        else if (line == "quit")
        {
            // Null here is what ends the read loop in Main.
            Engine.Quit();
            return null;
        }
        else
        {
            return "commands: show, tap NAME, key escape, quit\n";
        }
        // Frames run after every tap or key, so the effects of a press, such as opened panels or
        // finished coroutines, are in place before the next line or show. An unknown line has
        // already returned, so no frame runs for it.
        Engine.RunUntilIdle();
        return output;
    }

    // The active object of that name on top (the last drawn), or null.
    public GameObject Find(string name)
    {
        GameObject found = null;
        // Walk visits active objects in the order they are drawn, and each match overwrites found,
        // so the last match wins. With Close buttons open on both SettingPanel and AlertPanel, the
        // AlertPanel one is returned, because it was built later.
        Walk(canvas.transform, t => found = t.name == name ? t.gameObject : found);
        return found;
    }

    // Sends a pointer down, up and click to the active object of that name on top.
    public bool Tap(string name)
    {
        GameObject target = Find(name);
        if (target == null)
        {
            return false;
        }
        // Only components on the target itself receive events, and nothing passes to parents. Each
        // component gets down, up and click in turn, and each call runs through Engine.Guard.
        foreach (Component handler in target.transform.GetComponents<Component>())
        {
            Engine.Guard(() => (handler as IPointerDownHandler)?.OnPointerDown(new PointerEventData()));
            Engine.Guard(() => (handler as IPointerUpHandler)?.OnPointerUp(new PointerEventData()));
            Engine.Guard(() => (handler as IPointerClickHandler)?.OnPointerClick(new PointerEventData()));
        }
        return true;
    }

    /// <summary>
    /// Stops at an inactive object, so everything under a hidden panel is skipped even though the
    /// children's own flags may still be set.
    /// </summary>
    static void Walk(Transform t, Action<Transform> visit)
    {
        if (t.gameObject.activeSelf)
        {
            visit(t);
            foreach (Transform child in t)
            {
                Walk(child, visit);
            }
        }
    }

    // The active panels: their texts in quotes, what takes taps in brackets, marks (objects named ...Object) in angle
    // brackets, and a crossword grid as rows of letters ('.' empty, '#' block, the selected cell in brackets).
    public string Show()
    {
        StringBuilder text = new StringBuilder();
        // Goes through the canvas's direct children in the order they were built. Each active one
        // except UiEffects gets a heading such as "== PlayArea ==".
        foreach (Transform panel in canvas.transform)
        {
            if (panel.gameObject.activeSelf && panel.name != "UiEffects")
            {
                text.Append("== " + panel.name + " ==\n");
                ShowContents(panel, "  ", text);
            }
        }
        return text.ToString();
    }

    /// <summary>
    /// Walks the children depth first, indenting two spaces per level. Every branch below goes on
    /// to print the object's own children, except a grid, whose cells are drawn as rows and not
    /// descended into.
    /// </summary>
    static void ShowContents(Transform parent, string indent, StringBuilder text)
    {
        foreach (Transform t in parent)
        {
            if (!t.gameObject.activeSelf)
            {
                continue;
            }
            GridLayoutGroup grid = t.GetComponent<GridLayoutGroup>();
            List<Transform> cells = t.Cast<Transform>().Where(c => c.gameObject.activeSelf).ToList();
            // A grid counts as a letter grid only when every active child is a crossword cell or
            // an object without children. A grid of list items with labels is printed as a list
            // instead.
            if (grid != null && cells.Count > 0 && cells.All(c => c.GetComponent<CellScript>() != null || c.childCount == 0))
            {
                // the puzzles are square: Unity fits their cells to the grid's rect
                int columns = (int)Math.Ceiling(Math.Sqrt(cells.Count));
                // Columns are the ceiling of the square root of the cell count. 225 cells give 15
                // per row, and 10 cells give 4, so the rows hold 4, 4 and 2.
                for (int row = 0; row < cells.Count; row += columns)
                {
                    text.Append(indent + string.Concat(cells.Skip(row).Take(columns).Select(ShowCell)) + "\n");
                }
                continue;
            }
            Text label = t.GetComponent<Text>();
            // A component that takes clicks, such as a Button, makes the object a tap target
            // printed in brackets, even when it also has a text.
            if (t.GetComponents<Component>().Any(c => c is IPointerClickHandler))
            {
                string button = "[" + t.name + "]";
                string shown = text.ToString().TrimEnd('\n');
                string lastLine = shown.Substring(shown.LastIndexOf('\n') + 1);
                // A childless button joins the previous line when that line, at the same indent,
                // is already a row of buttons, so Yes then Close print as "[Yes] [Close]". A
                // deeper line starts with more spaces and never matches.
                if (t.childCount == 0 && lastLine.StartsWith(indent + "[") && lastLine.EndsWith("]"))
                {
                    // Drops the newline that ended the previous button row, so the new button
                    // continues that row.
                    text.Length--;
                    text.Append(" " + button + "\n");
                }
                else
                {
                    text.Append(indent + button + "\n");
                }
            }
            else if (label != null && label.text != string.Empty)
            {
                text.Append(indent + "\"" + label.text.Replace("\n", "\\n") + "\"\n");
            }
            else if (t.childCount == 0 && t.name.EndsWith("Object"))
            {
                text.Append(indent + "<" + t.name + ">\n");
            }
            ShowContents(t, indent + "  ", text);
        }
    }

    /// <summary>
    /// Every cell is three characters wide so the columns line up. A cell whose image is off prints
    /// as " # ", which GridGenerator sets for cells without a letter. A letter prints as " A ", an
    /// empty cell or a blank cell with no CellScript as " . ", and the selected cell as "[A]".
    /// </summary>
    static string ShowCell(Transform cell)
    {
        CellScript script = cell.GetComponent<CellScript>();
        if (!cell.GetComponent<Image>().enabled)
        {
            return " # ";
        }
        string letter = script == null || script.InputText.text == string.Empty ? "." : script.InputText.text;
        // A selection image with alpha below 1 does not count, so only a fully shown highlight is
        // bracketed.
        bool selected = script != null && script.cellSelectedImage.enabled && script.cellSelectedImage.color.a >= 1;
        return selected ? "[" + letter + "]" : " " + letter + " ";
    }

    // Each subscription-panel state: its product's price and its buy button.
    void Offer(SubscriptionPanel panel, string objectField, string productField, string productId, string button)
    {
        GameObject offer = (GameObject)Get(panel, objectField);
        Set(panel, productField, productId);
        // Moves the buy button Fill made on the panel into its offer, so the button shows and
        // hides with that offer. First throws when no child has that name.
        panel.transform.Cast<Transform>().First(t => t.name == button).SetParent(offer.transform);
        ProductPriceUI price = offer.AddComponent<ProductPriceUI>();
        Set(price, "productId", productId);
        Set(price, "label", Text(offer, "Price", "").GetComponent<Text>());
    }

    /// <summary>
    /// Roots start inactive, so components added during Build do not wake until Load activates
    /// them.
    /// </summary>
    static GameObject Root(string name)
    {
        GameObject root = new GameObject(name);
        root.SetActive(false);
        return root;
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    /// <summary>
    /// Panels are inactive themselves, so they stay hidden after the canvas wakes until game code
    /// shows them.
    /// </summary>
    GameObject Panel(string name)
    {
        GameObject panel = Child(canvas, name);
        panel.SetActive(false);
        return panel;
    }

    static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }

    static GameObject Text(GameObject parent, string name, string text)
    {
        GameObject child = Child(parent, name);
        child.AddComponent<Text>().text = text;
        return child;
    }

    /// <summary>
    /// A null action still gives a working Button, so the object still prints in brackets and takes
    /// taps.
    /// </summary>
    static GameObject ButtonTo(GameObject parent, string name, UnityAction onClick)
    {
        GameObject child = Child(parent, name);
        child.AddComponent<Image>();
        Button button = child.AddComponent<Button>();
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        return child;
    }

    static AdvanceButtonFunctions Advance(GameObject button, string label)
    {
        Text(button, "Label", label);
        return button.AddComponent<AdvanceButtonFunctions>();
    }

    /// <summary>
    /// Templates sit under the inactive prefabs root, so they never wake or show. GridGenerator
    /// activates each cell it copies from one.
    /// </summary>
    GameObject Prefab(string name, params Type[] components)
    {
        GameObject prefab = Child(prefabs, name);
        foreach (Type type in components)
        {
            AddComponent(prefab, type);
        }
        return prefab;
    }

    // A list item: its image, its script, and the script's fields filled.
    GameObject ItemPrefab<T>(string name, params Type[] components) where T : MonoBehaviour
    {
        GameObject prefab = Prefab(name, components.Prepend(typeof(Image)).ToArray());
        Fill(prefab.AddComponent<T>());
        return prefab;
    }

    // The crossword cell: its image, the selection over it, the letter put in and the hidden solution.
    GameObject Cell()
    {
        GameObject cell = Prefab("Cell", typeof(Image));
        CellScript script = cell.AddComponent<CellScript>();
        // Set before Fill, so the cell's own image becomes cellImage rather than a new child.
        script.cellImage = cell.GetComponent<Image>();
        // Fill makes the selection image and both texts as children. The solution is hidden, yet
        // its text stays readable to code that compares it with the input.
        Fill(script).SolutionText.gameObject.SetActive(false);
        script.cellSelectedImage.enabled = false;
        return cell;
    }

    static Component AddComponent(GameObject target, Type type)
    {
        return (Component)typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(target, null);
    }

    /// <summary>
    /// Reads any instance field, private ones too, by name. A name with no such field makes
    /// GetField return null and this call throw.
    /// </summary>
    static object Get(object target, string field)
    {
        return target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
    }

    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    // Gives each public On...Click method of the component a child button named after it ("OnBackButtonClick":
    // "BackButton"), and each empty inspector field a child object of its type named after the field, put
    // under the child whose name begins its name ("resumeButtonText" under "ResumeButton"); a prefab field
    // takes the given prefab.
    static T Fill<T>(T component, GameObject prefab = null) where T : MonoBehaviour
    {
        GameObject target = component.gameObject;
        // Click methods come before fields so that a field named like a button can take that
        // button. OnBackButtonClick makes BackButton, and a backButton field then reuses it.
        // DeclaredOnly skips inherited methods and fields.
        foreach (MethodInfo method in component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
        {
            if (method.Name.EndsWith("Click") || method.Name.EndsWith("Clicked"))
            {
                if (method.GetParameters().Length == 0)
                {
                    // Removes every Clicked and Click, then a leading On, so OnResumeClicked gives
                    // Resume.
                    string name = method.Name.Replace("Clicked", "").Replace("Click", "");
                    ButtonTo(target, name.StartsWith("On") ? name.Substring(2) : name, () => method.Invoke(component, null));
                }
            }
        }
        foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        {
            // A field counts as empty only when it holds null and the inspector would show it,
            // being public or [SerializeField]. Value fields such as bools are boxed and never
            // null, so they are skipped.
            if (field.GetValue(component) != null || !(field.IsPublic || field.IsDefined(typeof(SerializeField))))
            {
                continue;
            }
            string name = char.ToUpper(field.Name[0]) + field.Name.Substring(1);
            if (field.FieldType == typeof(Sprite))
            {
                field.SetValue(component, new Sprite { name = field.Name });
            }
            else if (field.FieldType == typeof(GameObject) && prefab != null && field.Name.EndsWith("Item"))
            {
                field.SetValue(component, prefab);
            }
            else if (field.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(field.FieldType))
            {
                Component own = target.transform.GetComponents<Component>().FirstOrDefault(c => field.FieldType.IsInstanceOfType(c));
                // A field named exactly like its type takes that component from the object itself.
                if (field.Name == field.FieldType.Name && own != null)
                {
                    field.SetValue(component, own);
                    continue;
                }
                // The holder is the direct child with the longest name that begins the field's
                // name. With children Resume and ResumeButton, ResumeButtonText goes under
                // ResumeButton.
                Transform holder = target.transform.Cast<Transform>().Where(t => name.StartsWith(t.name)).OrderBy(t => t.name.Length).LastOrDefault();
                // The holder itself is reused when its name is the whole name, or the name without
                // "Object". A field subscriptionObject would take an existing child named
                // Subscription.
                bool reuse = holder != null && (holder.name == name || holder.name + "Object" == name);
                GameObject child = reuse ? holder.gameObject : Child(holder != null ? holder.gameObject : target, name);
                if (field.FieldType == typeof(GameObject))
                {
                    field.SetValue(component, child);
                }
                else if (typeof(Transform).IsAssignableFrom(field.FieldType))
                {
                    field.SetValue(component, child.transform);
                }
                else
                {
                    // A component field takes a matching component already on the child, such as a
                    // reused button's Button; otherwise a new one is added.
                    field.SetValue(component, child.transform.GetComponents<Component>().FirstOrDefault(c => field.FieldType.IsInstanceOfType(c)) ?? AddComponent(child, field.FieldType));
                }
            }
        }
        return component;
    }
}
