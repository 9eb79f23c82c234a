/*
 * Exposes the debug console's menu tree as remote views and commands. GetViews reads the menu's
 * root field by reflection and walks the tree depth-first through VisitNode. For each named node
 * that has a callback, it adds a view and registers a command under the same id. Load must run
 * before GetViews, because registration goes through the delegate that Load stores.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using com.torvinex.wolf;
using UnityEngine;

namespace com.torvinex.apelink
{
	public class ApeLinkJBConsoleModule : IApeLinkModule
	{
		private Action<IApeLinkCommand> registerCommand;

		public ApeLinkJBConsoleModule()
		{
		}

		public void Load(Action<IApeLinkCommand> registerCommand)
		{
			this.registerCommand = registerCommand;
		}

		public IEnumerable<ApeLinkViewDescriptor> GetViews()
		{
			List<ApeLinkViewDescriptor> views = new List<ApeLinkViewDescriptor>();
			object root = TryGetValue<object>(JBConsole.instance.Menu, "root");
			if(root != null)
			{
				VisitNode(views, root, null);
			}
			return views;
		}

		private void VisitNode(List<ApeLinkViewDescriptor> views, object root, String path)
		{
			String name = TryGetValue<String>(root, "Name");
			// Nodes without a readable Name are skipped together with all of their children.
			if(name != null)
			{
				name = name.Replace(" ", "_");
				Action callback = TryGetValue<Action>(root, "Callback");
				IEnumerable children = TryGetValue<IEnumerable>(root, "Children");

				// The root arrives with a null path and adds no segment, so its children receive
				// "/". For example, root, then child "Show Log", then grandchild "Sub" gives the
				// ids JBConsole/Show_Log and JBConsole/Show_Log/Sub.
				path += path != null ? name : String.Empty;

				if(callback != null)
				{
					views.Add(new ApeLinkViewDescriptor
					{
						id = "JBConsole" + path, 
						data = "views/noSidePanel.js"
					});
					registerCommand(new ApeLinkJBConsoleCommand("JBConsole" + path, callback));
				}

				if(children != null)
				{
					foreach(object child in children)
					{
						VisitNode(views, child, path + "/");
					}
				}
			}
		}

		private static T TryGetValue<T>(object obj, String name) where T : class
		{
			Type type = obj.GetType();
			// DeclaredOnly restricts the lookup to fields declared on the runtime type itself, not
			// inherited ones. A missing field, or a value of the wrong type, yields null.
			FieldInfo fieldInfo = type.GetField(name, BindingFlags.DeclaredOnly | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
			if(fieldInfo == null)
			{
				return default(T);
			}
			return fieldInfo.GetValue(obj) as T;
		}
	}
}
