using UnityEngine;
using Valtatro.Golf.GUI.LevelComplete;

public class LevelCompleteViewModel : MonoBehaviour
{
    public LevelCompleteModel Model;
    public NguiRootContext View;

    public Root context { get; private set; }

    /// <summary>
    /// The context exists before the model's level-complete handler writes the score through it.
    /// </summary>
    void Awake()
    {
        context = new Root(Model);
        View.SetContext(context);
        Model.ViewModel = this;
    }
}
