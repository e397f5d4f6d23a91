/*
 * Data context for the pause menu, holding bindable paused, mute and music-mute flags and commands
 * that forward to the pause model. Each bindable value is a Property object paired with a plain
 * property that wraps its GetValue and SetValue. The toggle commands flip the bound flag first and
 * then copy the new value to the model, so the view and the model agree.
 */
using UnityEngine;
using EZData;

namespace Valtatro.Golf.GUI.Paused
{
	public class Root : Context
	{
		private IPausedModel Model;

		public Root(IPausedModel model)
		{
			this.Model = model;
		}
		
		#region EZData
		
		private readonly Property<bool> _privatePausedProperty = new Property<bool>();
		public Property<bool> PausedProperty
		{
			get { return _privatePausedProperty; }
		}
		public bool Paused
		{
			get { return PausedProperty.GetValue(); }
			set { PausedProperty.SetValue(value); }
		}
		private readonly Property<bool> _privateMuteProperty = new Property<bool>();
		public Property<bool> MuteProperty
		{
			get { return _privateMuteProperty; }
		}
		public bool Mute
		{
			get { return MuteProperty.GetValue(); }
			set { MuteProperty.SetValue(value); }
		}
		private readonly Property<bool> _privateMusicMuteProperty = new Property<bool>();
		public Property<bool> MusicMuteProperty
		{
			get { return _privateMusicMuteProperty; }
		}
		public bool MusicMute
		{
			get { return MusicMuteProperty.GetValue(); }
			set { MusicMuteProperty.SetValue(value); }
		}
		#endregion
		

		public void Resume()
		{
			Model.Resume();
		}
		
		public void Menu()
		{
			Model.Menu();
		}

		public void Retry()
		{
			Model.Retry();
		}

		public void ToggleMute()
		{
			Mute = ! Mute;
			Model.Mute = Mute;
		}

		public void ToggleMusicMute()
		{
			MusicMute = ! MusicMute;
			Model.MusicMute = MusicMute;
		}
	}
}
