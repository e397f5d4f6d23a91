using UnityEngine;
using Valtatro.Golf.GUI.SmallWorlds;

public class SmallWorldsViewModel : MonoBehaviour
{
	public SmallWorldsModel Model;
	public NguiRootContext View;

	public Root context { get; private set; }

	/// <summary>
	/// The context exists before the model's Start writes the user and alerts through it.
	/// </summary>
	private void Awake()
	{
		context = new Root(Model);
		View.SetContext(context);
		Model.ViewModel = this;
	}
}
