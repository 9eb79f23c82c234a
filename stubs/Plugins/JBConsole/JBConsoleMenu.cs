// Stand-in for JBConsole's menu tree: named items with a callback and children, added by path ("Tools/Reset").
using System;
using System.Collections.Generic;

public class JBConsoleMenu
{
	public class Item
	{
		public string Name;
		public Action Callback;
		public List<Item> Children = new List<Item>();
	}

	Item root = new Item { Name = string.Empty };

	public void Add(string path, Action callback)
	{
		Item node = root;
		foreach (string name in path.Split('/'))
		{
			Item child = node.Children.Find(item => item.Name == name);
			if (child == null)
			{
				child = new Item { Name = name };
				node.Children.Add(child);
			}
			node = child;
		}
		node.Callback = callback;
	}
}
