// Stand-in for NData's NGUI binding components: data contexts placed in the view hierarchy, and
// bindings that follow a path's value, run a command or build list items.
using System;
using System.Collections.Generic;
using System.Linq;
using EZData;
using UnityEngine;

public static class NguiUtils
{
	/// <summary>Each leading dot of a path climbs one data context further up the hierarchy.</summary>
	public static int GetPathDepth(string path)
	{
		int depth = 0;
		while (path != null && depth < path.Length && path[depth] == '.')
		{
			depth++;
		}
		return depth;
	}

	/// <summary>The data context on the object or its parents, skipping depth nearer ones.</summary>
	public static NguiDataContext FindRootContext(GameObject gameObject, int depth)
	{
		for (Transform t = gameObject.transform; t != null; t = t.parent)
		{
			NguiDataContext context = t.GetComponent<NguiDataContext>();
			if (context != null && depth-- == 0)
			{
				return context;
			}
		}
		return null;
	}

	public static T GetComponentInParents<T>(GameObject gameObject) where T : Component
	{
		for (Transform t = gameObject.transform; t != null; t = t.parent)
		{
			T component = t.GetComponent<T>();
			if (component != null)
			{
				return component;
			}
		}
		return null;
	}

	public static T GetComponentAs<T>(GameObject gameObject) where T : class
	{
		return gameObject.GetComponents<Component>().OfType<T>().FirstOrDefault();
	}
}

/// <summary>Holds a context for the bindings below it; bindings that asked it for a path hear when it changes.</summary>
public class NguiDataContext : MonoBehaviour
{
	private readonly HashSet<IBinding> bindings = new HashSet<IBinding>();

	public Context Context { get; protected set; }

	protected void NotifyBindings()
	{
		foreach (IBinding binding in bindings.ToList())
		{
			binding.OnContextChange();
		}
	}

	public Property FindProperty(string path, List<Property> steps, IBinding binding)
	{
		bindings.Add(binding);
		return Context == null ? null : Context.FindProperty(path, steps);
	}

	public Property<T> FindProperty<T>(string path, IBinding binding)
	{
		return FindProperty(path, null, binding) as Property<T>;
	}

	public Collection FindCollection(string path, IBinding binding)
	{
		bindings.Add(binding);
		return Context == null ? null : Context.FindCollection(path);
	}

	public Delegate FindCommand(string path, IBinding binding)
	{
		bindings.Add(binding);
		return Context == null ? null : Context.FindCommand(path);
	}
}

public class NguiRootContext : NguiDataContext
{
	public void SetContext(Context context)
	{
		Context = context;
		NotifyBindings();
	}
}

/// <summary>The context of one list item: its collection's item at Index.</summary>
public class NguiItemDataContext : NguiDataContext
{
	private Collection collection;
	private bool selected;

	public event NotifyPropertyChanged OnSelectedChange;

	public int Index { get; private set; }

	public bool Selected
	{
		get { return collection != null && collection.SelectedIndex == Index; }
	}

	public void SetItem(Collection collection, int index)
	{
		if (this.collection != null)
		{
			this.collection.OnSelectionChange -= SelectionChanged;
		}
		this.collection = collection;
		Index = index;
		Context = collection.GetBaseItem(index);
		selected = Selected;
		collection.OnSelectionChange += SelectionChanged;
		NotifyBindings();
	}

	public void SetSelected(bool value)
	{
		if (value)
		{
			collection.SelectItem(Index);
		}
		else if (Selected)
		{
			collection.SelectItem(-1);
		}
	}

	private void SelectionChanged()
	{
		if (selected != Selected)
		{
			selected = Selected;
			if (OnSelectedChange != null)
			{
				OnSelectedChange();
			}
		}
	}

	private void OnDestroy()
	{
		if (collection != null)
		{
			collection.OnSelectionChange -= SelectionChanged;
		}
	}
}

/// <summary>Base of the bindings: finds its context from Path, binds at Start and again whenever the context changes.</summary>
public class NguiBinding : MonoBehaviour, IBinding
{
	private readonly List<KeyValuePair<Property, NotifyPropertyChanged>> subscriptions = new List<KeyValuePair<Property, NotifyPropertyChanged>>();

	public string Path;

	public IList<string> ReferencedPaths
	{
		get { return new List<string> { Path }; }
	}

	public virtual void Awake()
	{
	}

	public virtual void Start()
	{
		UpdateBinding();
	}

	public virtual void OnDestroy()
	{
		Unbind();
	}

	public void OnContextChange()
	{
		UpdateBinding();
	}

	public virtual void UpdateBinding()
	{
	}

	protected NguiDataContext GetContext(string path)
	{
		return NguiUtils.FindRootContext(gameObject, NguiUtils.GetPathDepth(path));
	}

	/// <summary>The Property at Path, listened to; a change of any step before it binds again.</summary>
	protected Property Bind(NotifyPropertyChanged onChange)
	{
		Unbind();
		NguiDataContext context = GetContext(Path);
		if (context == null)
		{
			return null;
		}
		List<Property> steps = new List<Property>();
		Property property = context.FindProperty(Path, steps, this);
		foreach (Property step in steps)
		{
			Subscribe(step, UpdateBinding);
		}
		if (property != null)
		{
			Subscribe(property, onChange);
		}
		return property;
	}

	private void Subscribe(Property property, NotifyPropertyChanged handler)
	{
		property.OnChange += handler;
		subscriptions.Add(new KeyValuePair<Property, NotifyPropertyChanged>(property, handler));
	}

	protected void Unbind()
	{
		foreach (KeyValuePair<Property, NotifyPropertyChanged> subscription in subscriptions)
		{
			subscription.Key.OnChange -= subscription.Value;
		}
		subscriptions.Clear();
	}
}

/// <summary>Follows a value as a bool: false, null, zero and the empty string are false.</summary>
public class NguiBooleanBinding : NguiBinding
{
	private Property property;

	public override void UpdateBinding()
	{
		property = Bind(OnChange);
		OnChange();
	}

	private void OnChange()
	{
		object value = property == null ? null : property.GetBaseValue();
		bool result = value is bool ? (bool)value
			: value is int ? (int)value != 0
			: value is float ? (float)value != 0
			: value is string ? ((string)value).Length > 0
			: value != null;
		ApplyNewValue(result);
	}

	protected virtual void ApplyNewValue(bool newValue)
	{
	}
}

/// <summary>Shows or hides the widgets of its object and children.</summary>
public class NguiVisibilityBinding : NguiBooleanBinding
{
	protected override void ApplyNewValue(bool newValue)
	{
		foreach (UIWidget widget in GetComponentsInChildren<UIWidget>(true))
		{
			widget.enabled = newValue;
		}
	}
}

/// <summary>Runs the context command at Path when its object is clicked.</summary>
public class NguiCommandBinding : NguiBinding
{
	protected Delegate _command;

	public override void UpdateBinding()
	{
		NguiDataContext context = GetContext(Path);
		_command = context == null ? null : context.FindCommand(Path, this);
	}

	public void OnClick()
	{
		if (_command != null)
		{
			_command.DynamicInvoke();
		}
	}
}

/// <summary>The item template of a list, and the camera that scrolls it.</summary>
public class NguiListItemTemplate : MonoBehaviour
{
	public GameObject Template;
	public UIDraggableCamera DraggableCamera;
}

/// <summary>Builds one copy of the template, with its item context, for each item of the collection at Path.</summary>
public class NguiItemsSourceBinding : NguiBinding
{
	private readonly List<GameObject> itemObjects = new List<GameObject>();
	private Collection collection;

	public override void UpdateBinding()
	{
		if (collection != null)
		{
			collection.OnItemsChange -= Rebuild;
		}
		NguiDataContext context = GetContext(Path);
		collection = context == null ? null : context.FindCollection(Path, this);
		if (collection != null)
		{
			collection.OnItemsChange += Rebuild;
		}
		Rebuild();
	}

	private void Rebuild()
	{
		foreach (GameObject item in itemObjects)
		{
			item.SetActive(false);
			Destroy(item);
		}
		itemObjects.Clear();
		NguiListItemTemplate template = GetComponent<NguiListItemTemplate>();
		if (collection == null || template == null || template.Template == null)
		{
			return;
		}
		for (int i = 0; i < collection.ItemsCount; i++)
		{
			GameObject item = (GameObject)Instantiate(template.Template);
			item.SetActive(true);
			item.transform.SetParent(transform, false);
			NguiItemDataContext itemContext = item.GetComponent<NguiItemDataContext>() ?? item.AddComponent<NguiItemDataContext>();
			itemContext.SetItem(collection, i);
			itemObjects.Add(item);
		}
		UITable table = GetComponent<UITable>();
		if (table != null)
		{
			table.Reposition();
		}
	}

	/// <summary>Selects the collection item shown by the given item object.</summary>
	public void OnSelectionChange(GameObject item)
	{
		NguiItemDataContext itemContext = item.GetComponent<NguiItemDataContext>();
		if (collection != null && itemContext != null)
		{
			collection.SelectItem(itemContext.Index);
		}
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		if (collection != null)
		{
			collection.OnItemsChange -= Rebuild;
		}
	}
}
