/*
 * Awake wraps the preloader model in a data context, binds the view to it and registers itself on
 * the model so the model can write to it.
 */
using UnityEngine;
using Valtatro.Golf.GUI.Preloader;

public class PreloaderViewModel : MonoBehaviour
{
	public PreloaderModel Model;
	public NguiRootContext View;
	
	#region EZData (pseudo ViewModel)
	public Root context { get; private set; }
	private void Awake()
	{
		context = new Root(Model);
		View.SetContext(context);
		Model.ViewModel = this;
	}
	#endregion
}
