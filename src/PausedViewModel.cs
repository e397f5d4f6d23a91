/*
 * Awake wraps the pause model in a data context, binds the view to that context and registers
 * itself on the model.
 */
using UnityEngine;
using Valtatro.Golf.GUI.Paused;

public class PausedViewModel : MonoBehaviour
{
	public PausedModel Model;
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
