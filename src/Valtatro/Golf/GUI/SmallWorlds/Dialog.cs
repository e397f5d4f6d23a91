/*
 * Base for bindable dialogs. Setting Visible to true runs Start once, on the first show only, then
 * Show every time, before the bound property changes.
 */
using EZData;

namespace Valtatro.Golf.GUI.SmallWorlds
{
	public abstract class Dialog : Context, IDialog
	{
		private bool started;
		protected Dialog() 
		{
		}

		private readonly EZData.Property<bool> _privateVisibleProperty = new EZData.Property<bool>();
		public EZData.Property<bool> VisibleProperty { get { return _privateVisibleProperty; } }
		public bool Visible
		{
			get
			{
				return VisibleProperty.GetValue();
			}
			set
			{
				if (!started && value)
				{
					Start();
					started = true;
				}
				
				if (value)
				{
					Show();
				}
				
				VisibleProperty.SetValue(value);
			}
		}

		protected virtual void Start()
		{
		}

		protected virtual void Show()
		{
		}

		public virtual void Back()
		{
		}
	}
}
