/*
 * Data context for the preloader screen, holding the loading bar scale that PreloaderModel writes
 * every frame for the view to bind through LoadingBarScaleProperty.
 */
using UnityEngine;
using EZData;

namespace Valtatro.Golf.GUI.Preloader
{
	public class Root : Context
	{
		public IPreloaderModel Model;

		public Root(IPreloaderModel model)
		{
			this.Model = model;
		}
		
		#region EZData

		private readonly Property<Vector2> _privateLoadingBarScaleProperty = new Property<Vector2>();
		public Property<Vector2> LoadingBarScaleProperty
		{
			get { return _privateLoadingBarScaleProperty; }
		}
		public Vector2 LoadingBarScale
		{
			get { return LoadingBarScaleProperty.GetValue(); }
			set { LoadingBarScaleProperty.SetValue(value); }
		}

		#endregion
	}
}
