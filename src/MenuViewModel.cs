/*
 * Bridges the menu model, the Root data context and the NGUI view. Awake builds the Root and links
 * it both ways with the model and this component before handing it to the view. Update then does
 * deferred work each frame: it fills the galaxy and suit lists once, starts a requested level
 * load, drives the loading bar and routes the Android back button to the selected menu.
 */
using UnityEngine;
using Valtatro.Golf.GUI.Menu;

public class MenuViewModel : MonoBehaviour {
    public MenuModel Model;
    public Root context { get; private set; }
    public NguiRootContext View;

    public AudioClip NavSound;
    public AudioClip NavGalaxySound;
    public AudioClip NavBackSound;
    public AudioClip LevelPlaySound;

    private bool levelToLoad;
    private bool galaxiesUpdated;

    private string levelId;

    private void Awake()
    {
        context = new Root(Model);
        context.ViewModel = this;
        View.SetContext(context);
        Model.ViewModel = this;
    }
    
    private void Update()
    {
        // Runs on the first frame only, so the lists are built after every component has been
        // created.
        if (galaxiesUpdated == false) {
            context.GalaxyMenu.UpdateGalaxies();
            context.SuitMenu.UpdateSuits();
            galaxiesUpdated = true;
        }
        
        if (levelToLoad) {
            levelToLoad = false;
            Model.LoadLevel(levelId);
        }
        
        if (context.LoadingMenu.Visible) {
            var progress = LevelManager.Instance.LoadingProgress;
            // The bar's x scale shrinks as loading advances: progress 0.25 gives a scale of (0.75,
            // 1).
            context.LoadingBarScale = new Vector2(1f - progress, 1f);
            context.LoadingBarPos = new Vector3(240, 0, -1);
        }

        if (context.SelectedMenu != null && SmallWorldsModel.Instance.ShowDialog == false && AndroidBackButton.Pressed) {
            context.SelectedMenu.Back();
        }
    }

    /// <summary>
    /// Only records the request. The load starts in the next Update, which clears the flag before
    /// loading so the load fires once.
    /// </summary>
    public void LoadLevel (string levelId)
    {
        this.levelId = levelId;
        this.levelToLoad = true;
    }
    
    private void GalaxyPlay()
    {
        context.GalaxyMenu.QueuedPlay();
    }
    
    private void GalaxyBack()
    {
        context.GalaxyMenu.QueuedBack();
    }

    private void GalaxyUnlockedNext()
    {
        context.GalaxyMenu.Unlocked.Next();
    }
    
    private void LevelPlay()
    {
        context.LevelMenu.QueuedPlay();
    }
    
    private void LevelBack()
    {
        context.LevelMenu.QueuedBack();
    }

    public void LoadNextLevel()
    {
        context.SelectedMenu = context.LoadingMenu;
        Model.LoadLevel(Model.GetCurrentLevelId());
    }

    /// <summary>
    /// Root schedules this by name through Invoke with a ten-second delay and cancels it by the
    /// same string, so the method name must stay as it is.
    /// </summary>
    private void TimeoutNextLevelAnimation()
    {
        context.TimeoutNextLevelAnimation();
    }
}
