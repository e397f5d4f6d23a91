// Stand-in for the NData data-binding library (namespace EZData for the view contexts, global
// namespace for the NGUI binding components): contexts are looked up by path through reflection,
// and bindings follow their path's value.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace EZData
{
	public delegate void NotifyPropertyChanged();

	public delegate void SelectionChangeDelegate();

	public interface IBinding
	{
		IList<string> ReferencedPaths { get; }

		void OnContextChange();
	}

	public abstract class Property
	{
		public event NotifyPropertyChanged OnChange;

		public abstract Type ValueType { get; }

		public abstract object GetBaseValue();

		public abstract void SetBaseValue(object value);

		protected void RaiseChange()
		{
			if (OnChange != null)
			{
				OnChange();
			}
		}
	}

	/// <summary>A value that tells its listeners when it changes and remembers the value before.</summary>
	public class Property<T> : Property
	{
		private T value;
		private T previousValue;

		public Property()
		{
		}

		public Property(T value)
		{
			this.value = value;
			previousValue = value;
		}

		public T GetValue()
		{
			return value;
		}

		public T GetPreviousValue()
		{
			return previousValue;
		}

		public void SetValue(T newValue)
		{
			if (EqualityComparer<T>.Default.Equals(value, newValue))
			{
				return;
			}
			previousValue = value;
			value = newValue;
			RaiseChange();
		}

		public override Type ValueType
		{
			get { return typeof(T); }
		}

		public override object GetBaseValue()
		{
			return value;
		}

		public override void SetBaseValue(object newValue)
		{
			SetValue((T)Convert.ChangeType(newValue, typeof(T), CultureInfo.InvariantCulture));
		}
	}

	/// <summary>A list of contexts with one selected item (-1 for none).</summary>
	public abstract class Collection
	{
		private readonly bool autoSelect;
		protected readonly List<Context> items = new List<Context>();

		public event SelectionChangeDelegate OnSelectionChange;
		public event NotifyPropertyChanged OnItemsChange;

		protected Collection(bool autoSelect)
		{
			this.autoSelect = autoSelect;
			SelectedIndex = -1;
		}

		public int SelectedIndex { get; private set; }

		public int ItemsCount
		{
			get { return items.Count; }
		}

		public int Count
		{
			get { return items.Count; }
		}

		public Context GetBaseItem(int index)
		{
			return index >= 0 && index < items.Count ? items[index] : null;
		}

		/// <summary>Selects the item at index; an index outside the list selects nothing.</summary>
		public void SelectItem(int index)
		{
			int newIndex = index >= 0 && index < items.Count ? index : -1;
			if (newIndex == SelectedIndex)
			{
				return;
			}
			SelectedIndex = newIndex;
			if (OnSelectionChange != null)
			{
				OnSelectionChange();
			}
		}

		protected void BaseAdd(Context item)
		{
			items.Add(item);
			ItemsChanged();
			if (autoSelect && SelectedIndex < 0)
			{
				SelectItem(0);
			}
		}

		protected void BaseRemove(Context item)
		{
			int index = items.IndexOf(item);
			if (index < 0)
			{
				return;
			}
			Context selected = GetBaseItem(SelectedIndex);
			items.RemoveAt(index);
			ItemsChanged();
			SelectedIndex = items.IndexOf(selected);
			if (index == SelectedIndex || selected == item)
			{
				SelectItem(autoSelect ? 0 : -1);
			}
		}

		public void Clear()
		{
			items.Clear();
			ItemsChanged();
			SelectItem(-1);
		}

		private void ItemsChanged()
		{
			if (OnItemsChange != null)
			{
				OnItemsChange();
			}
		}
	}

	public class Collection<T> : Collection where T : Context
	{
		public Collection(bool autoSelect) : base(autoSelect)
		{
		}

		public Collection() : base(false)
		{
		}

		public void Add(T item)
		{
			BaseAdd(item);
		}

		public void Remove(T item)
		{
			BaseRemove(item);
		}

		public T GetItem(int index)
		{
			return (T)GetBaseItem(index);
		}

		public T SelectedItem
		{
			get { return GetItem(SelectedIndex); }
		}
	}

	/// <summary>
	/// A view context. A path such as "A.B.C" walks public properties by reflection; a collection
	/// step takes an item index or SelectedItem; a value X is held by the Property named XProperty;
	/// public methods are commands.
	/// </summary>
	public class Context
	{
		private static readonly BindingFlags Members = BindingFlags.Public | BindingFlags.Instance;

		/// <summary>The object that holds the last step of the path, or null when a step is missing.</summary>
		private object ResolveParent(string path, List<Property> steps, out string last)
		{
			string[] parts = path.TrimStart('.').Split('.');
			last = parts[parts.Length - 1];
			object current = this;
			for (int i = 0; i < parts.Length - 1 && current != null; i++)
			{
				current = Step(current, parts[i], steps);
			}
			return current;
		}

		private static object Step(object current, string name, List<Property> steps)
		{
			Collection collection = current as Collection;
			if (collection != null)
			{
				int index;
				if (name == "SelectedItem")
				{
					return collection.GetBaseItem(collection.SelectedIndex);
				}
				return int.TryParse(name, out index) ? collection.GetBaseItem(index) : null;
			}
			PropertyInfo holder = current.GetType().GetProperty(name + "Property", Members);
			if (holder != null && steps != null && typeof(Property).IsAssignableFrom(holder.PropertyType))
			{
				steps.Add((Property)holder.GetValue(current, null));
			}
			PropertyInfo info = current.GetType().GetProperty(name, Members);
			return info != null && info.GetIndexParameters().Length == 0 ? info.GetValue(current, null) : null;
		}

		/// <summary>The Property that holds the path's value, with the Properties of the steps before it.</summary>
		public Property FindProperty(string path, List<Property> steps)
		{
			string last;
			object parent = ResolveParent(path, steps, out last);
			if (parent == null)
			{
				return null;
			}
			PropertyInfo info = parent.GetType().GetProperty(last + "Property", Members);
			return info != null ? info.GetValue(parent, null) as Property : null;
		}

		public Property<T> FindProperty<T>(string path)
		{
			return FindProperty(path, null) as Property<T>;
		}

		public Collection FindCollection(string path)
		{
			return GetValue(path) as Collection;
		}

		/// <summary>The value at the path: a Property's value, a collection, an item or any public property.</summary>
		public object GetValue(string path)
		{
			Property property = FindProperty(path, null);
			if (property != null)
			{
				return property.GetBaseValue();
			}
			string last;
			object parent = ResolveParent(path, null, out last);
			return parent == null ? null : Step(parent, last, null);
		}

		/// <summary>The public method at the path as a command, or null.</summary>
		public Delegate FindCommand(string path)
		{
			string last;
			object parent = ResolveParent(path, null, out last);
			if (parent == null)
			{
				return null;
			}
			MethodInfo method = parent.GetType().GetMethods(Members).FirstOrDefault(m => m.Name == last && m.GetParameters().Length == 0);
			return method == null ? null : Delegate.CreateDelegate(typeof(Action), parent, method);
		}
	}
}
